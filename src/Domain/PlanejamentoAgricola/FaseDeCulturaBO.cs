namespace Domain.PlanejamentoAgricola
{
    /// <summary>
    /// Sempre que acrescentar um novo campo acrescentar também no método Atualiza[nomeDaClasse] e nos métodos ConstráiBO,
    /// ConstróiDTO e ConstróiDTO específico nos mappers.
    /// </summary>
    public class FaseDeCulturaBO : BasicBO
    {
        /// <summary>
        /// Setters flag their column only on a real change. Nome is compared by string value, so
        /// null versus an empty string counts as a change.
        /// </summary>
        private int idCultura; ///NOT NULL
        public int IdCultura
        {
            get
            {
                return idCultura;
            }
            set
            {
                if (idCultura != value)
                {
                    idCultura = value;
                    InformaModificacao(Coluna.IdCultura);
                }
            }
        }

        private int sequencia; ///NOT NULL
        public int Sequencia
        {
            get
            {
                return sequencia;
            }
            set
            {
                if (sequencia != value)
                {
                    sequencia = value;
                    InformaModificacao(Coluna.Sequencia);
                }
            }
        }

        /// <summary>
        /// Nome uses ordinal string comparison, so a change in letter case alone is flagged as a
        /// modification.
        /// </summary>
        private string nome; ///NOT NULL
        public string Nome
        {
            get
            {
                return nome;
            }
            set
            {
                if (nome != value)
                {
                    nome = value;
                    InformaModificacao(Coluna.Nome);
                }
            }
        }
    }
}
