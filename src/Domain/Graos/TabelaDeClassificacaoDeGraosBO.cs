/*
 * Holds a grain classification table as a three-level tree in which the table owns variables, and
 * each variable owns parameters and deductions. Every property setter returns early on an equal
 * value and otherwise raises PropertyChanged. Each child subscribes to its parent's
 * PropertyChanged when added, so a parent's Id or Repositorio notification reaches its children
 * through their handlers. Atualiza copies a DTO into the whole tree, reusing existing children
 * matched by Id and creating the rest, then renumbers the variables by list position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain.Nuntec;
using Domain.interfaces;
using System.ComponentModel;
using DataTransfer.DTO;

namespace Domain.Graos
{
    public class TabelaDeClassificacaoDeGraosBO : BasicBO
    {
        private int idCultura;
        private string nome;
        private bool ativa;

        #region Propriedades

        public int IdCultura
        {
            get { return idCultura; }
            set { if (this.idCultura == value) return; this.idCultura = value; NotifyPropertyChanged(nameof(this.IdCultura)); }
        }

        public string Nome
        {
            get { return nome; }
            set { if (string.Equals(this.nome, value)) return; this.nome = value; NotifyPropertyChanged(nameof(this.Nome)); }
        }

        public bool Ativa
        {
            get { return ativa; }
            set { if (this.ativa == value) return; this.ativa = value; NotifyPropertyChanged(nameof(this.Ativa)); }
        }

        /// <summary>
        /// The reference is read-only but the contents are mutable; add through AdicionaVariavel
        /// rather than Add so the variable is wired to this table.
        /// </summary>
        public List<Variavel> Variaveis { get; } = new List<Variavel>();

        #endregion
        
        #region Métodos

        /// <summary>
        /// Lists the variable, subscribes it to this table's changes, and copies in the table's
        /// current Id, repository and a back-reference, so later Id or Repositorio notifications
        /// from the table reach it through TabelaChanged.
        /// </summary>
        public void AdicionaVariavel(Variavel variavel)
        {
            Variaveis.Add(variavel);
            PropertyChanged += variavel.TabelaChanged;
            variavel.IdTabela = this.Id;
            variavel.Repositorio = this.repositorio;
            variavel.Tabela = this;
        }

        public void AdicionaVariaveis(IEnumerable<Variavel> variaveis)
        {
            foreach (var variavel in variaveis)
                AdicionaVariavel(variavel);
        }

        /// <summary>
        /// Removes the variable from the list and unsubscribes its handler, with any exception
        /// swallowed; removing an item that was never added changes nothing.
        /// </summary>
        public void RemoveVariavel(Variavel variavel)
        {
            try
            {
                Variaveis.Remove(variavel);
                PropertyChanged -= variavel.TabelaChanged;
            }
            catch {  };
        }

        public void RemoveVariaveis(IEnumerable<Variavel> variaveis)
        {
            foreach (var variavel in variaveis)
                RemoveVariavel(variavel);
        }

        /// <summary>
        /// Copies the DTO into this table and rebuilds the child lists to follow the DTO's order
        /// and membership. Existing children whose Id appears in the DTO are reused, new objects
        /// are created for the other DTO entries, and children absent from the DTO drop out of the
        /// lists.
        /// </summary>
        public void Atualiza(TabelaDeClassificacaoDeGraosDTO tabelaDTO)
        {
            this.Ativa = tabelaDTO.Ativa;
            this.IdCultura = tabelaDTO.IdCultura;
            this.Nome = tabelaDTO.Nome;
            this.TimeStamp = tabelaDTO.TimeStamp;

            // The lookup is built before Clear so existing variables can still be found by Id;
            // ToDictionary throws if two current variables share an Id, for example two that both
            // carry 0.
            var variaveisPorId = Variaveis.ToDictionary(v => v.Id);

            Variaveis.Clear();

            foreach (var variavelDTO in tabelaDTO.Variaveis)
            {
                // A DTO id with no match yields a fresh Variavel. Either way AdicionaVariavel runs
                // first and the DTO values are assigned after it, so the IdTabela it set is then
                // overwritten by the DTO's IdTabela.
                var variavel = variaveisPorId.ContainsKey(variavelDTO.Id) ? variaveisPorId[variavelDTO.Id] : new Variavel();
                AdicionaVariavel(variavel);
                variavel.IdTabela = variavelDTO.IdTabela;
                variavel.Nome = variavelDTO.Nome;
                variavel.Sequencia = variavelDTO.Sequencia;
                variavel.MetodoDeArredondamento = variavelDTO.MetodoDeArredondamento;
                variavel.DeduzirTolerancia = variavelDTO.DeduzirTolerancia;
                variavel.Tolerancia = variavelDTO.Tolerancia;
                variavel.ToleranciaConjunta = variavelDTO.ToleranciaConjunta;
                variavel.TimeStamp = variavelDTO.TimeStamp;

                // Same rebuild pattern one level down: current parameters are indexed by Id, the
                // list is cleared, and each DTO entry is then reused or created.
                var parametrosPorId = variavel.Parametros.ToDictionary(p => p.Id);

                variavel.Parametros.Clear();

                foreach (var parametroDTO in variavelDTO.Parametros)
                {
                    var parametro = parametrosPorId.ContainsKey(parametroDTO.Id) ? parametrosPorId[parametroDTO.Id] : new Parametro();

                    // The parameter is attached before its fields are copied, so the IdVariavel
                    // set by AdicionaParametro is replaced by the DTO value a few lines below.
                    variavel.AdicionaParametro(parametro);
                    parametro.Desconto = parametroDTO.Desconto;
                    parametro.Id = parametroDTO.Id;
                    parametro.IdVariavel = parametroDTO.IdVariavel;
                    parametro.Tolerancia = parametroDTO.Tolerancia;
                }

                // Deductions follow the same pattern, and a DTO deduction whose Id is not among
                // the current ones becomes a new Deducao.
                var deducoesPorId = variavel.Deducoes.ToDictionary(d => d.Id);

                variavel.Deducoes.Clear();

                foreach (var deducaoDTO in variavelDTO.Deducoes)
                {
                    var deducao = deducoesPorId.ContainsKey(deducaoDTO.Id) ? deducoesPorId[deducaoDTO.Id] : new Deducao();

                    variavel.AdicionaDeducao(deducao);
                    deducao.Id = deducaoDTO.Id;
                    deducao.IdVariavel = deducaoDTO.IdVariavel;
                    deducao.IdVariavelDeducao = deducaoDTO.IdVariavelDeducao;
                    deducao.NomeVariavel = deducaoDTO.NomeVariavel;
                    deducao.NomeVariavelDeducao = deducaoDTO.NomeVariavelDeducao;
                }
            }
            // Runs after the full rebuild, so the Sequencia values copied from the DTO are
            // replaced by list positions.
            renumeraVariaveis();
        }

        /// <summary>
        /// Numbers the variables 1 to n in list order; for example, three variables listed with DTO
        /// sequences 20, 5, 10 end up as 1, 2, 3.
        /// </summary>
        private void renumeraVariaveis()
        {
            var sequencia = 0;
            foreach (var variavel in Variaveis)
            {
                sequencia++;
                variavel.Sequencia = sequencia;
            }
        }

        #endregion

        #region Subclasses

        /// <summary>
        /// A row of the table that owns its parameters and deductions and follows the owning
        /// table's Id and Repositorio notifications.
        /// </summary>
        public class Variavel : BasicBO
        {
            private int idTabela;
            private int sequencia;
            private string nome;
            private decimal tolerancia;
            private string metodoDeArredondamento;
            private bool deduzirTolerancia;
            private bool toleranciaConjunta;
            private TabelaDeClassificacaoDeGraosBO tabela;

            #region Propriedades

            public override int Id
            {
                get
                {
                    return base.Id;
                }
            }

            public int IdTabela
            {
                get { return idTabela; }
                set { if (this.idTabela == value) return; this.idTabela = value; NotifyPropertyChanged(nameof(IdTabela)); }
            }

            public int Sequencia
            {
                get { return sequencia; }
                set { if (this.sequencia == value) return; this.sequencia = value; NotifyPropertyChanged(nameof(Sequencia)); }
            }

            public string Nome
            {
                get { return nome; }
                set { if (string.Equals(this.nome, value)) return; this.nome = value; NotifyPropertyChanged(nameof(this.Nome)); }
            }

            public decimal Tolerancia
            {
                get { return tolerancia; }
                set { if (decimal.Equals(this.tolerancia, value)) return; this.tolerancia = value; NotifyPropertyChanged(nameof(this.Tolerancia)); }
            }

            public string MetodoDeArredondamento
            {
                get { return metodoDeArredondamento; }
                set { if (string.Equals(this.metodoDeArredondamento, value)) return; this.metodoDeArredondamento = value; NotifyPropertyChanged(nameof(this.MetodoDeArredondamento)); }
            }

            public bool DeduzirTolerancia
            {
                get { return deduzirTolerancia; }
                set { if (this.deduzirTolerancia == value) return; this.deduzirTolerancia = value; NotifyPropertyChanged(nameof(this.DeduzirTolerancia)); }
            }

            public bool ToleranciaConjunta
            {
                get { return toleranciaConjunta; }
                set { if (this.toleranciaConjunta == value) return; this.toleranciaConjunta = value; NotifyPropertyChanged(nameof(this.ToleranciaConjunta)); }
            }

            public TabelaDeClassificacaoDeGraosBO Tabela
            {
                get { return tabela; }
                // Compared with object.Equals, so assigning the same table again raises no
                // notification.
                set { if (object.Equals(this.tabela, value)) return; this.tabela = value; NotifyPropertyChanged(nameof(Tabela)); }
            }

            public List<Parametro> Parametros { get; } = new List<Parametro>();
            
            public List<Deducao> Deducoes { get; } = new List<Deducao>();
            
            #endregion

            #region Métodos

            /// <summary>
            /// Lists the parameter, subscribes it to this variable's changes, and copies in the
            /// variable's current Id and repository; AdicionaDeducao does the same for deductions.
            /// </summary>
            public void AdicionaParametro(Parametro parametro)
            {
                Parametros.Add(parametro);
                PropertyChanged += parametro.VariavelChanged;
                parametro.IdVariavel = this.Id;
                parametro.Repositorio = this.repositorio;
            }

            public void AdicionaDeducao(Deducao deducao)
            {
                Deducoes.Add(deducao);
                PropertyChanged += deducao.VariavelChanged;
                deducao.IdVariavel = this.Id;
                deducao.Repositorio = this.repositorio;
            }

            public void AdicionaParametros(IEnumerable<Parametro> parametros)
            {
                foreach (var parametro in parametros)
                    AdicionaParametro(parametro);
            }

            public void AdicionaDeducoes(IEnumerable<Deducao> deducoes)
            {
                foreach (var deducao in deducoes)
                    AdicionaDeducao(deducao);
            }

            /// <summary>
            /// Removal mirrors RemoveVariavel: the item is removed from the list and its handler
            /// unsubscribed, with any exception swallowed.
            /// </summary>
            public void RemoveParametro(Parametro parametro)
            {
                try
                {
                    Parametros.Remove(parametro);
                    PropertyChanged -= parametro.VariavelChanged;
                }
                catch {  }
            }

            public void RemoveDeducao(Deducao deducao)
            {
                try
                {
                    Deducoes.Remove(deducao);
                    PropertyChanged -= deducao.VariavelChanged;
                }
                catch {  }
            }

            public void RemoveParametros(IEnumerable<Parametro> parametros)
            {
                foreach (var parametro in parametros)
                    RemoveParametro(parametro);
            }

            public void RemoveDeducoes(IEnumerable<Deducao> deducoes)
            {
                foreach (var deducao in deducoes)
                    RemoveDeducao(deducao);
            }

            /// <summary>
            /// Acts only on notifications named Id or Repositorio: Id is copied into IdTabela and
            /// the repository into the private field. The sender must be a
            /// TabelaDeClassificacaoDeGraosBO; otherwise the as-cast yields null and the member
            /// access throws.
            /// </summary>
            public void TabelaChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    // nameof(Id) is just the string Id, so this matches a notification for the
                    // table's Id property.
                    case nameof(Id):
                        this.IdTabela = (sender as TabelaDeClassificacaoDeGraosBO).Id;
                        break;
                    case nameof(Repositorio):
                        // The field is written directly, so this step raises no PropertyChanged
                        // and parameters and deductions subscribed to this variable are not
                        // notified by it.
                        this.repositorio = (sender as TabelaDeClassificacaoDeGraosBO).Repositorio;
                        break;
                    default:
                        break;
                }
            }

            #endregion
        }

        /// <summary>
        /// A parameter entry of a variable that holds a tolerance and a discount, kept in step with
        /// its variable through VariavelChanged.
        /// </summary>
        public class Parametro : BasicBO
        {
            private int idVariavel;
            private decimal tolerancia;
            private decimal desconto;

            #region Propriedades

            public int IdVariavel
            {
                get { return idVariavel; }
                set { if (this.idVariavel == value) return; this.idVariavel = value; NotifyPropertyChanged(nameof(this.IdVariavel)); }
            }

            public decimal Tolerancia
            {
                get { return tolerancia; }
                set { if (this.tolerancia == value) return; this.tolerancia = value; NotifyPropertyChanged(nameof(this.Tolerancia)); }
            }

            public decimal Desconto
            {
                get { return desconto; }
                set { if (this.desconto == value) return; this.desconto = value; NotifyPropertyChanged(nameof(this.Desconto)); }
            }

            #endregion

            #region Métodos

            /// <summary>
            /// Same contract as TabelaChanged one level down: the sender must be a Variavel, and
            /// only Id and Repositorio notifications are acted on.
            /// </summary>
            public void VariavelChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        this.IdVariavel = (sender as Variavel).Id;
                        break;
                    case nameof(Repositorio):
                        this.repositorio = (sender as Variavel).Repositorio;
                        break;
                    default:
                        break;
                }
            }

            #endregion
        }

        /// <summary>
        /// Points from one variable to another through IdVariavelDeducao and carries both names
        /// alongside the ids.
        /// </summary>
        public class Deducao : BasicBO
        {
            private int idVariavel;
            private int idVariavelDeducao;
            private string nomeVariavel;
            private string nomeVariavelDeducao;

            #region Propriedades

            public int IdVariavel
            {
                get { return idVariavel; }
                set { if (this.idVariavel == value) return; this.idVariavel = value; NotifyPropertyChanged(nameof(this.IdVariavel)); }
            }

            public int IdVariavelDeducao
            {
                get { return idVariavelDeducao; }
                set { if (this.idVariavelDeducao == value) return; this.idVariavelDeducao = value; NotifyPropertyChanged(nameof(this.IdVariavelDeducao)); }
            }

            public string NomeVariavel
            {
                get { return nomeVariavel; }
                set { if (string.Equals(this.nomeVariavel, value)) return; this.nomeVariavel = value; NotifyPropertyChanged(nameof(this.NomeVariavel)); }
            }

            public string NomeVariavelDeducao
            {
                get { return nomeVariavelDeducao; }
                set { if (string.Equals(this.nomeVariavelDeducao, value)) return; this.nomeVariavelDeducao = value; NotifyPropertyChanged(nameof(this.NomeVariavelDeducao)); }
            }

            #endregion
            
            /// <summary>
            /// Identical to Parametro.VariavelChanged: it keeps IdVariavel and the repository in
            /// step with the owning variable.
            /// </summary>
            public void VariavelChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case nameof(Id):
                        this.IdVariavel = (sender as Variavel).Id;
                        break;
                    case nameof(Repositorio):
                        this.repositorio = (sender as Variavel).Repositorio;
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion
    }
}
