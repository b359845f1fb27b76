/*
 * Models a range of cheque numbers registered for one current account, along with the cheques
 * created for it. Property setters raise a change notification only when the value actually
 * changes. AdicionaCheque ties each cheque to this sequence's Id and repository and subscribes it
 * to those notifications. Valida rejects the range if any of its numbers already exist for the
 * account in the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Infra;

namespace Domain.Financeiro
{
    public class SequenciaDeChequesBO : BasicBO
    {
        #region Atributos
        private int idContaCorrente;
        private DateTime dataDeRegistro;
        private int numeroInicial;
        private int numeroFinal;
        /// <summary>
        /// Filled only through AdicionaCheque; the list instance itself is replaced only by the
        /// constructor.
        /// </summary>
        private List<ChequeBO> cheques;
        #endregion

        #region Propriedades
        public int IdContaCorrente
        {
            get { return idContaCorrente; }
            set
            {
                // Assigning the current value returns early, so listeners get no event for a write
                // that changes nothing.
                if (idContaCorrente == value) return;
                idContaCorrente = value;
                AoAlterarPropriedadeNotifique(_Fields.IdContaCorrente);
            }
        }
        public DateTime DataDeRegistro
        {
            get { return dataDeRegistro; }
            set
            {
                if (DateTime.Equals(dataDeRegistro, value)) return;
                dataDeRegistro = value;
                AoAlterarPropriedadeNotifique(_Fields.DataDeRegistro);
            }
        }
        public int NumeroInicial
        {
            get { return numeroInicial; }
            set
            {
                if (numeroInicial == value) return;
                numeroInicial = value;
                AoAlterarPropriedadeNotifique(_Fields.NumeroInicial);
            }
        }
        public int NumeroFinal
        {
            get { return numeroFinal; }
            set
            {
                if (numeroFinal == value) return;
                numeroFinal = value;
                AoAlterarPropriedadeNotifique(_Fields.NumeroFinal);
            }
        }
        public List<ChequeBO> Cheques
        {
            get { return cheques; }
            // Private, so callers can change the list's contents but cannot swap the list itself.
            private set
            {
                if (object.Equals(cheques, value)) return;
                cheques = value;
                AoAlterarPropriedadeNotifique(_Fields.Cheques);
            }
        }
        #endregion

        #region Construtores
        public SequenciaDeChequesBO()
        {
            Cheques = new List<ChequeBO>();
        }
        #endregion

        #region Métodos
        public void AdicionaCheque(ChequeBO cheque)
        {
            Cheques.Add(cheque);
            // Id and Repositorio are copied as they are at this call, so later changes reach the
            // cheque only through the subscription below.
            cheque.IdSequencia = Id;
            cheque.Repositorio = Repositorio;
            // Each call adds another handler, so adding the same cheque twice delivers every
            // change to it twice.
            this.PropertyChanged += cheque.SequenciaChanged;
        }
        public void Valida()
        {
            StringBuilder mensagens = new StringBuilder();
            // Both sets are plain lists: the numbers the repository lists for this account, and
            // every number from NumeroInicial to NumeroFinal inclusive.
            Conjunto existentes = new Conjunto(repositorio.Cheques.ListaNumeros(IdContaCorrente));
            Conjunto novos = new Conjunto(NumeroInicial, NumeroFinal);
            var intersecao = novos.Numeros.Intersect(existentes.Numeros);
            // Example: the range 100..104 checked against existing {50, 103} meets at 103, so the
            // whole sequence is rejected; if NumeroInicial is above NumeroFinal the range is empty
            // and this never throws.
            if (intersecao.Any()) throw new Exception("A conta corrente já possui cheques com os mesmos números da sequência!");
            if (mensagens.Length > 0) throw new Exception(mensagens.ToString());
        }
        #endregion

        #region Classes
        /// <summary>
        /// The list constructor keeps the given list as it is and does not copy it.
        /// </summary>
        private class Conjunto
        {
            public List<int> Numeros { get; }
            public Conjunto(int numeroInicial, int numeroFinal)
            {
                Numeros = new List<int>();
                for (int i = numeroInicial; i <= numeroFinal; i++) Numeros.Add(i);
            }
            public Conjunto(List<int> numeros)
            {
                Numeros = numeros;
            }
        }
        #endregion
    }
}
