/*
 * Holds a tax's setup for a company: rate, withholding rate, minimum withholding amount, a pricing
 * rate, active and protected flags, and the ids of the debit, credit and withholding accounts.
 * Setters skip unchanged values and call OnPropertyChanged, and Id and TimeStamp override members
 * of BasicBO. Only the withholding account is turned into an object. It is loaded lazily through
 * the inherited repositorio, and the cached object is dropped whenever its id changes. The debit
 * and credit accounts stay as plain ids.
 */
using System;

using DataTransfer.DTO;

namespace Domain.ContabilidadeGerencial
{
    public class ImpostoBO : BasicBO
    {
        private int id;
        private byte[] timestamp;
        private string nome;
        private bool ativo;
        private decimal aliquota;
        private decimal retencao;
        private decimal valorMinimoRetencao;
        private int? idContaContabilRetencao;
        private ContaContabilBO contaContabilRetencao;
        private int? idContaContabilDebito;
        private int? idContaContabilCredito;
        private bool protegido;
        private int idEmpresa;
        private decimal aliquotaFormacaoDePreco;

        public override int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                OnPropertyChanged("Id");
            }
        }
        public override byte[] TimeStamp
        {
            get { return timestamp; }
            set
            {
                // object.Equals on byte[] compares references, so a new array with the same bytes
                // still counts as a change and raises the notification.
                if (Equals(timestamp, value)) return;
                timestamp = value;
                OnPropertyChanged("TimeStamp");
            }
        }
        public string Nome
        {
            get { return nome; }
            set
            {
                if (string.Equals(nome, value, StringComparison.Ordinal)) return;
                nome = value;
                // ContaContabilRetencao is notified as well, because that getter's error messages
                // embed Nome; the cached account itself is not cleared here.
                OnPropertyChanged("ContaContabilRetencao");
                OnPropertyChanged("Nome");
            }
        }
        public bool Ativo
        {
            get { return ativo; }
            set
            {
                if (ativo == value) return;
                ativo = value;
                OnPropertyChanged("Ativo");
            }
        }
        public decimal Aliquota
        {
            get { return aliquota; }
            set
            {
                // Decimal equality is by value and ignores scale: with 5.0 stored, assigning 5.00
                // is treated as unchanged, raises nothing and keeps 5.0. The same holds for the
                // other decimal setters.
                if (Equals(aliquota, value)) return;
                aliquota = value;
                OnPropertyChanged("Aliquota");
            }
        }
        public decimal Retencao
        {
            get { return retencao; }
            set
            {
                if (Equals(retencao, value)) return;
                retencao = value;
                OnPropertyChanged("Retencao");
            }
        }
        public decimal ValorMinimoRetencao
        {
            get { return valorMinimoRetencao; }
            set
            {
                if (Equals(valorMinimoRetencao, value)) return;
                valorMinimoRetencao = value;
                OnPropertyChanged("ValorMinimoRetencao");
            }
        }
        public int? IdContaContabilRetencao
        {
            get { return idContaContabilRetencao; }
            set
            {
                if (Equals(idContaContabilRetencao, value)) return;
                idContaContabilRetencao = value;
                // The dependent ContaContabilRetencao is notified, then its cache is cleared so
                // the next read loads the account for the new id. Setting null makes that next
                // read throw.
                OnPropertyChanged("ContaContabilRetencao");
                OnPropertyChanged("IdContaContabilRetencao");
                contaContabilRetencao = null;
            }
        }
        public int? IdContaContabilDebito
        {
            get { return idContaContabilDebito; }
            set
            {
                // The debit and credit account ids have no cached object; they are only stored and
                // notified.
                if (Equals(idContaContabilDebito, value)) return;
                idContaContabilDebito = value;
                OnPropertyChanged("IdContaContabilDebito");
            }
        }
        public int? IdContaContabilCredito
        {
            get { return idContaContabilCredito; }
            set
            {
                if (Equals(idContaContabilCredito, value)) return;
                idContaContabilCredito = value;
                OnPropertyChanged("IdContaContabilCredito");
            }
        }
        public bool Protegido
        {
            get { return protegido; }
            set
            {
                if (protegido == value) return;
                protegido = value;
                OnPropertyChanged("Protegido");
            }
        }
        public int IdEmpresa
        {
            get { return idEmpresa; }
            set
            {
                if (idEmpresa == value) return;
                idEmpresa = value;
                OnPropertyChanged("IdEmpresa");
            }
        }
        public decimal AliquotaFormacaoDePreco
        {
            get { return aliquotaFormacaoDePreco; }
            set
            {
                if (Equals(aliquotaFormacaoDePreco, value)) return;
                aliquotaFormacaoDePreco = value;
                OnPropertyChanged("AliquotaFormacaoDePreco");
            }
        }
        /// <summary>
        /// Checks run in order: cached object, then id present, then repository present, then
        /// lookup. With Nome "ISS" and no id set, the read throws "Conta para débito da retenção de
        /// ISS não parametrizada!". With an id but no matching account, it throws the "não
        /// encontrada" message. A null Nome simply concatenates as empty text.
        /// </summary>
        public ContaContabilBO ContaContabilRetencao
        {
            get
            {
                if (contaContabilRetencao != null) return contaContabilRetencao;
                if (!idContaContabilRetencao.HasValue)
                {
                    throw new Exception("Conta para débito da retenção de " + Nome + " não parametrizada!");
                }
                // The repository is needed only for the first load; an already cached account is
                // returned even when no repository is set.
                if (repositorio == null) throw new Exception("Falha ao recuperar conta contábil de retenção de " + Nome + "!");
                contaContabilRetencao = repositorio.ContasContabeis.ConsultaConta(idContaContabilRetencao.Value);
                if (contaContabilRetencao == null)
                {
                    throw new Exception("Conta contábil de retenção de " + Nome + " não encontrada!");
                }
                // A repository the loaded account already has is kept; this tax's repository fills
                // it only when it is null.
                contaContabilRetencao.Repositorio = contaContabilRetencao.Repositorio ?? repositorio;
                return contaContabilRetencao;
            }
        }
    }
}
