/*
 * Holds a budget header with a date range, a scope text and three id lists, plus a flat list of
 * Verba line items carrying twelve period values and a total. Atualiza copies an OrcamentoDTO into
 * the object and creates one Verba per DTO entry through AdicionaVerba. AdicionaVerba also
 * subscribes each new item to this object's PropertyChanged event. Through that subscription,
 * OrcamentoChanged later copies changes to the header's Id or Repositorio into every item. Valida
 * checks the title and the date order and throws one exception listing every problem.
 */
using DataTransfer.DTO;
using Domain.interfaces;
using System;
using System.Collections.Generic;
using System.Text;

namespace Domain.ContabilidadeGerencial
{
    /// <summary>
    /// Each setter calls notify only when the new value differs from the stored one.
    /// </summary>
    public class OrcamentoBO: BasicBO
    {
        #region Atributos de Propriedade
        private int numero;
        private int versao;
        private string titulo;
        private DateTime dataInicial;
        private DateTime dataFinal;
        private string abrangencia;
        private List<int> idsEmpresas;
        private List<int> idsUnidadesDeNegocio;
        /// <summary>
        /// Like the other id lists, set only by Atualiza from the DTO's list reference, so both
        /// objects share one list instance.
        /// </summary>
        private List<int> idsCentrosDeCustos;
        /// <summary>
        /// Created by the constructor and afterwards filled only through AdicionaVerba; the private
        /// setter is run from the constructor alone.
        /// </summary>
        private List<Verba> verbas;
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
                if (!string.Equals(titulo, value))
                {
                    titulo = value;
                    notify(Propriedades.Titulo);
                }
            }
        }
        /// <summary>
        /// DateTime.Equals compares ticks only, so two values that differ only in Kind count as
        /// equal and raise no notify.
        /// </summary>
        public DateTime DataInicial {
            get { return dataInicial; }
            set {
                if (!DateTime.Equals(dataInicial,value))
                {
                    dataInicial = value;
                    notify(Propriedades.DataInicial);
                }
            }
        }
        public DateTime DataFinal {
            get { return dataFinal; }
            set {
                if (!DateTime.Equals(dataFinal,value))
                {
                    dataFinal = value;
                    notify(Propriedades.DataFinal);
                }
            }
        }
        public string Abrangencia {
            get { return abrangencia; }
            set {
                if (!string.Equals(abrangencia,value)) {
                    abrangencia = value;
                    notify(Propriedades.Abrangencia);
                }
            }
        }
        /// <summary>
        /// object.Equals on lists is reference equality, so a new list with the same ids still
        /// counts as a change and raises notify.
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
                if (!Equals(idsUnidadesDeNegocio, value))
                {
                    idsUnidadesDeNegocio = value;
                    notify(Propriedades.IdsUnidadesDeNegocio);
                }
            }
        }
        public List<int> IdsCentrosDeCustos {
            get { return idsCentrosDeCustos; }
            private set {
                if (!Equals(idsCentrosDeCustos, value))
                {
                    idsCentrosDeCustos = value;
                    notify(Propriedades.IdsCentrosDeCustos);
                }
            }
        }
        public List<Verba> Verbas
        {
            get { return verbas; }
            private set {
                if (!Equals(verbas, value))
                {
                    verbas = value;
                    notify(Propriedades.Verbas);
                }
            }
        }
        #endregion

        #region Construtores

        public OrcamentoBO():base()
        {
            // Goes through the private setter, so notify(Propriedades.Verbas) runs during
            // construction, after the base constructor has finished.
            Verbas = new List<Verba>();
        }
        #endregion

        #region Métodos
        /// <summary>
        /// Copies the header fields, then appends one new Verba per DTO entry in the DTO's order.
        /// Existing items are kept, so a second call on the same object leaves the earlier items in
        /// place and adds the new ones after them.
        /// </summary>
        public void Atualiza(OrcamentoDTO orcamentoDTO)
        {
            Id = orcamentoDTO.Id;
            TimeStamp = orcamentoDTO.TimeStamp;
            Numero = orcamentoDTO.Numero;
            Versao = orcamentoDTO.Versao;
            Titulo = orcamentoDTO.Titulo;
            DataInicial = orcamentoDTO.DataInicial;
            DataFinal = orcamentoDTO.DataFinal;
            Abrangencia = orcamentoDTO.Abrangencia;
            IdsEmpresas = orcamentoDTO.IdsEmpresas;
            IdsUnidadesDeNegocio = orcamentoDTO.IdsUnidadesDeNegocio;
            IdsCentrosDeCustos = orcamentoDTO.IdsCentrosDeCustos;
            foreach (OrcamentoDTO.Verba verbaDTO in orcamentoDTO.Verbas)
            {
                // The item is added and subscribed before it is filled; its IdOrcamento comes from
                // the DTO here, and a later change of the header's Id overwrites it through
                // OrcamentoChanged.
                AdicionaVerba().Atualiza(verbaDTO);
            }
        }

        /// <summary>
        /// Creates an empty item at the end of Verbas, subscribes it to this object's
        /// PropertyChanged and returns it for the caller to fill. Each call adds one more handler
        /// and nothing here detaches it, so an item removed from Verbas still receives header
        /// changes.
        /// </summary>
        public Verba AdicionaVerba()
        {
            Verba verba = new Verba();
            Verbas.Add(verba);
            PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(verba.OrcamentoChanged);
            return verba;
        }
        /// <summary>
        /// Collects every failed rule before throwing a single Exception, so both messages can
        /// appear together. Example: a blank title with DataInicial one day after DataFinal gives a
        /// two-line message. Equal dates pass, and so do two default DateTime values.
        /// </summary>
        public void Valida()
        {
            StringBuilder sb = new StringBuilder();
            // Null is tested first so Trim is never called on null; a title made only of spaces
            // counts as missing.
            if (Titulo == null || Titulo.Trim().Length == 0)
            {
                sb.AppendLine("Título não informado!");
            }
            // Compares the full DateTime values, date and time of day, not the months alone.
            if (DataInicial > DataFinal)
            {
                sb.AppendLine("Mês inicial superior ao mês final!");
            }
            if (sb.Length > 0)
            {
                throw new Exception(sb.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Line item of the flat list; unlike the tree items of BudgetBO it has no subordinate
        /// items and no opening value, and its link to the header is kept in step through
        /// OrcamentoChanged.
        /// </summary>
        public class Verba: BasicBO
        {
            #region Atributos de Propriedade
            private int idOrcamento;
            private int idConta;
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
            /// Stored as supplied by Atualiza; nothing here derives it from Valor01 through
            /// Valor12.
            /// </summary>
            private decimal valorTotal;
            #endregion
            #region Propriedades
            public int IdOrcamento {
                get { return idOrcamento; }
                set {
                    // On a change, notify is called twice: once with the Propriedades member and
                    // once with the literal name "IdOrcamento".
                    if (idOrcamento != value)
                    {
                        idOrcamento = value;
                        notify(Propriedades.IdOrcamento);
                        notify("IdOrcamento");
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
            public decimal Valor01
            {
                get { return valor01; }
                set
                {
                    // decimal.Equals ignores scale, so replacing 5.0m with 5.00m raises no notify;
                    // the same holds for the other value setters.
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
            #endregion
            #region Métodos
            /// <summary>
            /// Copies every field from the DTO through the setters, so each differing value raises
            /// its own notify, in the order listed.
            /// </summary>
            public void Atualiza(OrcamentoDTO.Verba verbaDTO) {
                Id = verbaDTO.Id;
                TimeStamp = verbaDTO.TimeStamp;
                IdOrcamento = verbaDTO.IdOrcamento;
                IdConta = verbaDTO.IdConta;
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
            /// Reads the sender's property named by the event through reflection and copies it into
            /// Id or TimeStamp; other names are ignored. Any exception, for example from a missing
            /// property or a value of another type, is swallowed and the current value stays.
            /// </summary>
            public void EntityChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                try
                {
                    switch (e.PropertyName)
                    {
                        case "Id":
                            Id = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);
                            break;
                        case "TimeStamp":
                            TimeStamp = (byte[])sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);
                            break;
                    }
                }
                catch (Exception) { }
            }

            /// <summary>
            /// Subscribed by AdicionaVerba to the owning header. An "Id" event copies the header's
            /// Id into IdOrcamento, so items added before the header got its Id still end up
            /// carrying it. A "Repositorio" event gives the item the header's repository. Failures
            /// are swallowed as in EntityChanged.
            /// </summary>
            public void OrcamentoChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                try
                {
                    switch (e.PropertyName)
                    {
                        case "Id":
                            IdOrcamento = (int)sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);
                            break;
                        case "Repositorio":
                            Repositorio = (IRepositorio)sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);
                            break;
                    }
                }
                catch (Exception) { }
            }

            #endregion
        }
    }
}
