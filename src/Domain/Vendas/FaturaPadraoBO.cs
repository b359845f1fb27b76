/*
 * Holds a standard invoice template's name, status and accounting ids, together with its discount
 * lines, each a nested BasicBO with its own change notifications. Every setter returns early on an
 * unchanged value; otherwise it stores the value and notifies under its ModelProperty name.
 * Discounts attached through AdicionaDescontos subscribe to the template's PropertyChanged. When
 * the template later notifies "Id" or "Repositorio", each subscribed discount copies that value
 * from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Domain.Vendas
{
    public class FaturaPadraoBO : BasicBO
    {
        public string Nome
        {
            get { return nome; }
            set
            {
                // string.Equals treats two nulls as equal, so assigning null to a null name raises
                // nothing.
                if (string.Equals(nome, value))
                    return;
                nome = value;
                NotifyPropertyChanged(ModelProperty.Nome);
            }
        }
        public string Situacao
        {
            get { return situacao; }
            set
            {
                if (string.Equals(situacao, value))
                    return;
                situacao = value;
                NotifyPropertyChanged(ModelProperty.Situacao);
            }
        }
        public int IdContaReceita
        {
            get { return idContaReceita; }
            set
            {
                if (idContaReceita == value)
                    return;
                idContaReceita = value;
                NotifyPropertyChanged(ModelProperty.IdContaReceita);
            }
        }
        public int IdContaDescontoComercial
        {
            get { return idContaDescontoComercial; }
            set
            {
                if (idContaDescontoComercial == value)
                    return;
                idContaDescontoComercial = value;
                NotifyPropertyChanged(ModelProperty.IdContaDescontoComercial);
            }
        }
        /// <summary>
        /// The nullable comparison treats null against null as unchanged, and null against any
        /// number as a change.
        /// </summary>
        public int? IdContaReceitaFrete
        {
            get { return idContaReceitaFrete; }
            set
            {
                if (idContaReceitaFrete == value)
                    return;
                idContaReceitaFrete = value;
                NotifyPropertyChanged(ModelProperty.IdContaReceitaFrete);
            }
        }
        public int? IdUnidadeDeNegocioFrete
        {
            get { return idUnidadeNegocioFrete; }
            set
            {
                if (idUnidadeNegocioFrete == value)
                    return;
                idUnidadeNegocioFrete = value;
                NotifyPropertyChanged(ModelProperty.IdUnidadeDeNegocioFrete);
            }
        }
        /// <summary>
        /// Returns the live list, not a copy. An item added to it directly is not subscribed to
        /// this template's notifications the way AdicionaDescontos subscribes it.
        /// </summary>
        public List<Desconto> Descontos { get { return descontos; } }

        /// <summary>
        /// Subscribes each discount before listing it. Passing a discount that is already present
        /// subscribes its handler again and lists it twice, so it then receives each template
        /// notification twice. A null sequence throws as soon as it is enumerated.
        /// </summary>
        public void AdicionaDescontos(IEnumerable<Desconto> novosDescontos)
        {
            foreach (var desconto in novosDescontos)
            {
                PropertyChanged += desconto.faturaPadraoPropertyChanged;
                descontos.Add(desconto);
            }
        }

        readonly List<Desconto> descontos = new List<Desconto>();

		string nome;
		string situacao;
		int idContaReceita;
		int idContaDescontoComercial;
		int? idContaReceitaFrete;
		int? idUnidadeNegocioFrete;
        
        /// <summary>
        /// A discount line of the template. IdFaturaPadrao and Repositorio are kept in step by
        /// faturaPadraoPropertyChanged once the line is subscribed.
        /// </summary>
        public class Desconto : BasicBO
        {
            public string Nome
            {
                get { return nome; }
                set
                {
                    if (string.Equals(nome, value))
                        return;
                    nome = value;
                    NotifyPropertyChanged(ModelProperty.Nome);
                }
            }
            public int IdFaturaPadrao
            {
                get { return idFaturaPadrao; }
                set
                {
                    if (idFaturaPadrao == value)
                        return;
                    idFaturaPadrao = value;
                    NotifyPropertyChanged(ModelProperty.IdFaturaPadrao);
                }
            }
            public int IdContaContabil
            {
                get { return idContaContabil; }
                set
                {
                    if (idContaContabil == value)
                        return;
                    idContaContabil = value;
                    NotifyPropertyChanged(ModelProperty.IdContaContabil);
                }
            }
            /// <summary>
            /// Uses exact decimal equality, so 10 and 10.00 count as the same value and raise
            /// nothing.
            /// </summary>
            public decimal Percentagem
            {
                get { return percentagem; }
                set
                {
                    if (percentagem == value)
                        return;
                    percentagem = value;
                    NotifyPropertyChanged(ModelProperty.Percentagem);
                }
            }

            /// <summary>
            /// Handler for the owning template's PropertyChanged. On "Id" it takes the sender's Id
            /// as IdFaturaPadrao, and on "Repositorio" it takes the sender's repository; every
            /// other property name is ignored. These string cases must match the names the template
            /// notifies with, or the line stops following it.
            /// </summary>
            public void faturaPadraoPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdFaturaPadrao = (sender as BasicBO).Id;
                        break;
                    case "Repositorio":
                        Repositorio = (sender as BasicBO).Repositorio;
                        break;
                }
            }

            string nome;
            int idFaturaPadrao;
            int idContaContabil;
            decimal percentagem;
        }
    }
}
