/*
 * Holds a budget header and a tree of Verba line items, each carrying an opening value, twelve
 * period values and a total. Atualiza copies a BudgetDTO into the object and builds the Verba
 * nodes through AdicionaVerba. AdicionaVerba hangs each node under its parent and subscribes it to
 * this budget's PropertyChanged event. Through that subscription, BudgetChanged later copies a
 * change of the budget's Id or Repositorio into every node at every level. Valida checks the
 * header and throws one exception listing every problem, and VerbasAnaliticas reads back the
 * deepest level of the tree.
 */
using DataTransfer.DTO;
using Domain.interfaces;
using System;
using System.Collections.Generic;
using System.Text;

namespace Domain.ContabilidadeGerencial
{
    /// <summary>
    /// Each header setter calls notify only when the new value differs from the stored one, so
    /// assigning an equal value raises nothing.
    /// </summary>
    public class BudgetBO: BasicBO
    {
        #region Atributos de Propriedade
        private int numero;
        private int versao;
        private string titulo;
        private int idAnoAgricola;
        /// <summary>
        /// Set only by Atualiza, which stores the DTO's own list reference, so this object and the
        /// DTO share one list instance and later edits to it raise no notify.
        /// </summary>
        private List<int> idsEmpresas;
        private List<int> idsUnidadesDeNegocio;
        #endregion
        #region Propriedades
        public int Numero {
            get { return numero; }
            set
            {
                if (numero != value)
                {
                    numero = value;
                    notify(Propriedades.Numero);
                }
            }
        }
        public int Versao
        {
            get { return versao; }
            set
            {
                if (versao != value)
                {
                    versao = value;
                    notify(Propriedades.Versao);
                }
            }
        }
        public string Titulo
        {
            get { return titulo; }
            set
            {
                if (!string.Equals(titulo,value))
                {
                    titulo = value;
                    notify(Propriedades.Titulo);
                }
            }
        }
        public int IdAnoAgricola {
            get { return idAnoAgricola; }
            set {
                if (idAnoAgricola != value) {
                    idAnoAgricola = value;
                    notify(Propriedades.IdAnoAgricola);
                }
            }
        }
        /// <summary>
        /// The setter compares with object.Equals, which for lists is reference equality, so a
        /// different list holding the same ids still counts as a change and raises notify.
        /// </summary>
        public List<int> IdsEmpresas {
            get { return idsEmpresas; }
            private set {
                if (!Equals(idsEmpresas, value))
                {
                    idsEmpresas = value;
                    notify(Propriedades.IdsEmpresas);
                }
            }
        }
        public List<int> IdsUnidadesDeNegocio {
            get { return idsUnidadesDeNegocio; }
            private set {
                if (!Equals(idsUnidadesDeNegocio,value))
                {
                    idsUnidadesDeNegocio = value;
                    notify(Propriedades.IdsUnidadesDeNegocio);
                }
            }
        }
        /// <summary>
        /// Holds the top-level nodes only; being get-only, the list instance is fixed at
        /// construction although its contents can change.
        /// </summary>
        public List<Verba> Verbas { get; }
        /// <summary>
        /// Builds a new list of the fourth-level nodes by walking each top node, each child and
        /// each grandchild, then appending that grandchild's subordinates. Nodes on levels one to
        /// three are never included, and a branch shorter than four levels adds nothing. Example:
        /// one top node with two children, each with one child holding three subordinates, yields 6
        /// entries. The list is rebuilt on every read, so adding to or removing from it leaves the
        /// tree unchanged.
        /// </summary>
        public List<Verba> VerbasAnaliticas
        {
            get {
                List<Verba> verbas = new List<Verba>();
                foreach (Verba verba1 in Verbas)
                {
                    foreach(Verba verba2 in verba1.VerbasSubordinadas)
                    {
                        foreach (Verba verba3 in verba2.VerbasSubordinadas)
                        {
                            verbas.AddRange(verba3.VerbasSubordinadas);
                        }
                    }
                }
                return verbas;
                }
        }
        #endregion

        #region Construtores

        public BudgetBO():base()
        {
            Verbas = new List<Verba>();
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Copies the header fields, then walks up to four levels of DTO nodes depth-first,
        /// creating each Verba under its parent before filling it. DTO nodes below the fourth level
        /// are not read. Each call appends new nodes to the existing tree instead of replacing it,
        /// so calling it twice on one object leaves two copies of every node.
        /// </summary>
        public void Atualiza(BudgetDTO budgetDTO)
        {
            Id = budgetDTO.Id;
            TimeStamp = budgetDTO.TimeStamp;
            Numero = budgetDTO.Numero;
            Versao = budgetDTO.Versao;
            Titulo = budgetDTO.Titulo;
            IdAnoAgricola = budgetDTO.IdAnoAgricola;
            IdsEmpresas = budgetDTO.IdsEmpresas;
            IdsUnidadesDeNegocio = budgetDTO.IdsUnidadesDeNegocio;
            foreach (BudgetDTO.Verba verbaDTO1 in budgetDTO.Verbas)
            {
                // A null parent makes the new node a top-level entry in Verbas.
                Verba verba1 = AdicionaVerba(null);
                verba1.Atualiza(verbaDTO1);
                foreach (BudgetDTO.Verba verbaDTO2 in verbaDTO1.VerbasSubordinadas)
                {
                    Verba verba2 = AdicionaVerba(verba1);
                    verba2.Atualiza(verbaDTO2);
                    foreach (BudgetDTO.Verba verbaDTO3 in verbaDTO2.VerbasSubordinadas)
                    {
                        Verba verba3 = AdicionaVerba(verba2);
                        verba3.Atualiza(verbaDTO3);
                        foreach (BudgetDTO.Verba verbaDTO4 in verbaDTO3.VerbasSubordinadas)
                        {
                            Verba verba4 = AdicionaVerba(verba3);
                            verba4.Atualiza(verbaDTO4);
                        }
                    }
                }
            }
         }

        /// <summary>
        /// Creates an empty node and adds it to Verbas when verbaMae is null, otherwise to
        /// verbaMae.VerbasSubordinadas, then returns it for the caller to fill. The handler is
        /// attached to this budget, not to the parent, so nodes at every depth follow the budget's
        /// Id and Repositorio.
        /// </summary>
        public Verba AdicionaVerba(Verba verbaMae)
        {
            Verba verba = new Verba();
            if(verbaMae == null)
            {
                Verbas.Add(verba);
            }
            else
            {
                verbaMae.VerbasSubordinadas.Add(verba);
            }
            // Each call adds one more subscription, and nothing here removes it, so the budget's
            // event keeps a reference to every node it has created.
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(verba.BudgetChanged);
            return verba;
        }
        /// <summary>
        /// Gathers every failed rule into one message before throwing, so the caller sees all
        /// problems at once. Example: IdAnoAgricola 0 with Titulo "  " gives a two-line message,
        /// while IdAnoAgricola 5 with Titulo "X" passes without output.
        /// </summary>
        public void Valida()
        {
            StringBuilder sb = new StringBuilder();
            if (IdAnoAgricola == 0)
            {
                sb.AppendLine("Ano não informado!");
            }
            // Null is tested first so Trim is never called on null; a title made only of spaces
            // counts as missing.
            if (Titulo == null || Titulo.Trim().Length == 0)
            {
                sb.AppendLine("Título não informado!");
            }
            if (sb.Length > 0)
            {
                throw new Exception(sb.ToString());
            }
        }
        #endregion
        #region Classe Interna Verba
        /// <summary>
        /// A budget line item that keeps its own values, a list of subordinate nodes for the tree,
        /// and an IdBudget kept in step with the owning budget through BudgetChanged.
        /// </summary>
        public class Verba: BasicBO {
            #region Atributos de Propriedade
            private int idBudget;
            private int idConta;
            private decimal valorInicial;
            private decimal valor01;
            private decimal valor02;
            private decimal valor03;
            private decimal valor04;
            private decimal valor05;
            private decimal valor06;
            private decimal valor07;
            private decimal valor08;
            private decimal valor09;
            private decimal valor10;
            private decimal valor11;
            private decimal valor12;
            /// <summary>
            /// Stored as given by Atualiza; nothing in this class sums the opening and monthly
            /// values into it.
            /// </summary>
            private decimal valorTotal;
            #endregion
            #region Propriedades
            public int IdBudget {
                get { return idBudget; }
                set {
                    // On a change, notify is called twice: once with the Propriedades member and
                    // once with the literal name "IdBudget".
                    if (idBudget != value)
                    {
                        idBudget = value;
                        notify(Propriedades.IdBudget);
                        notify("IdBudget");
                    }
                }
            }
            public int IdConta {
                get { return idConta; }
                set {
                    if(idConta != value) {
                        idConta = value;
                        notify(Propriedades.IdConta);
                    }
                }
            }
            public decimal ValorInicial
            {
                get { return valorInicial; }
                set
                {
                    // decimal.Equals compares numeric value and ignores scale, so replacing 1.0m
                    // with 1.00m is not a change and raises no notify; the same holds for every
                    // value setter below.
                    if (!decimal.Equals(valorInicial, value))
                    {
                        valorInicial = value;
                        notify(Propriedades.ValorInicial);
                    }
                }
            }
            public decimal Valor01
            {
                get { return valor01; }
                set
                {
                    if (!decimal.Equals(valor01, value))
                    {
                        valor01 = value;
                        notify(Propriedades.Valor01);
                    }
                }
            }
            public decimal Valor02
            {
                get { return valor02; }
                set
                {
                    if (!decimal.Equals(valor02, value))
                    {
                        valor02 = value;
                        notify(Propriedades.Valor02);
                    }
                }
            }
            public decimal Valor03
            {
                get { return valor03; }
                set
                {
                    if (!decimal.Equals(valor03, value))
                    {
                        valor03 = value;
                        notify(Propriedades.Valor03);
                    }
                }
            }
            public decimal Valor04
            {
                get { return valor04; }
                set
                {
                    if (!decimal.Equals(valor04, value))
                    {
                        valor04 = value;
                        notify(Propriedades.Valor04);
                    }
                }
            }
            public decimal Valor05
            {
                get { return valor05; }
                set
                {
                    if (!decimal.Equals(valor05, value))
                    {
                        valor05 = value;
                        notify(Propriedades.Valor05);
                    }
                }
            }
            public decimal Valor06
            {
                get { return valor06; }
                set
                {
                    if (!decimal.Equals(valor06, value))
                    {
                        valor06 = value;
                        notify(Propriedades.Valor06);
                    }
                }
            }
            public decimal Valor07
            {
                get { return valor07; }
                set
                {
                    if (!decimal.Equals(valor07, value))
                    {
                        valor07 = value;
                        notify(Propriedades.Valor07);
                    }
                }
            }
            public decimal Valor08
            {
                get { return valor08; }
                set
                {
                    if (!decimal.Equals(valor08, value))
                    {
                        valor08 = value;
                        notify(Propriedades.Valor08);
                    }
                }
            }
            public decimal Valor09
            {
                get { return valor09; }
                set
                {
                    if (!decimal.Equals(valor09, value))
                    {
                        valor09 = value;
                        notify(Propriedades.Valor09);
                    }
                }
            }
            public decimal Valor10
            {
                get { return valor10; }
                set
                {
                    if (!decimal.Equals(valor10, value))
                    {
                        valor10 = value;
                        notify(Propriedades.Valor10);
                    }
                }
            }
            public decimal Valor11
            {
                get { return valor11; }
                set
                {
                    if (!decimal.Equals(valor11, value))
                    {
                        valor11 = value;
                        notify(Propriedades.Valor11);
                    }
                }
            }
            public decimal Valor12
            {
                get { return valor12; }
                set
                {
                    if (!decimal.Equals(valor12, value))
                    {
                        valor12 = value;
                        notify(Propriedades.Valor12);
                    }
                }
            }
            public decimal ValorTotal
            {
                get { return valorTotal; }
                set
                {
                    if (!decimal.Equals(valorTotal, value))
                    {
                        valorTotal = value;
                        notify(Propriedades.ValorTotal);
                    }
                }
            }
            /// <summary>
            /// Children of this node; created in the constructor and get-only, so never null.
            /// </summary>
            public List<Verba> VerbasSubordinadas {
                get;
            }

            #endregion
            #region Construtores
            public Verba():base()
            {
                VerbasSubordinadas = new List<Verba>();
            }
            #endregion
            #region Métodos
            /// <summary>
            /// Copies every scalar field through the setters, each raising its own notify when it
            /// differs, but not the subordinates; the owning BudgetBO.Atualiza builds the children
            /// itself.
            /// </summary>
            public void Atualiza(BudgetDTO.Verba verbaDTO) {
                Id = verbaDTO.Id;
                TimeStamp = verbaDTO.TimeStamp;
                IdBudget = verbaDTO.IdBudget;
                IdConta = verbaDTO.IdConta;
                ValorInicial = verbaDTO.ValorInicial;
                Valor01 = verbaDTO.Valor01;
                Valor02 = verbaDTO.Valor02;
                Valor03 = verbaDTO.Valor03;
                Valor04 = verbaDTO.Valor04;
                Valor05 = verbaDTO.Valor05;
                Valor06 = verbaDTO.Valor06;
                Valor07 = verbaDTO.Valor07;
                Valor08 = verbaDTO.Valor08;
                Valor09 = verbaDTO.Valor09;
                Valor10 = verbaDTO.Valor10;
                Valor11 = verbaDTO.Valor11;
                Valor12 = verbaDTO.Valor12;
                ValorTotal = verbaDTO.ValorTotal;
            }
            /// <summary>
            /// Reads the sender's property named in the event through reflection and copies it into
            /// Id or TimeStamp; other names are ignored. Any failure, such as a sender without that
            /// property or a value of another type, is swallowed and leaves the current value
            /// unchanged.
            /// </summary>
            public void EntityChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                try
                {
                    switch (e.PropertyName)
                    {
                        case "Id": Id = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null); break;
                        case "TimeStamp": TimeStamp = (byte[])sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null); break;
                    }
                }
                catch (Exception) { }
            }

            /// <summary>
            /// Subscribed by AdicionaVerba to the owning budget's PropertyChanged. An "Id" event
            /// copies the budget's Id into IdBudget, so nodes created before the budget received
            /// its Id still end up carrying it. A "Repositorio" event gives the node the budget's
            /// repository. Failures are swallowed as in EntityChanged.
            /// </summary>
            public void BudgetChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                try
                {
                    switch (e.PropertyName)
                    {
                        case "Id": IdBudget = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null); break;
                        case "Repositorio": Repositorio = (IRepositorio)sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null); break;
                    }
                }
                catch (Exception) { }
            }

            #endregion

        }

        #endregion
    }
}
