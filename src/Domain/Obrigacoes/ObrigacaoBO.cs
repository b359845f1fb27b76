/*
 * Models a recurring obligation and its schedule as a change-notifying object, together with the
 * clients linked to it. Each setter stores a value only when it differs from the current one and
 * then raises a notification. The Periodicidade setter also announces the properties computed from
 * it. These computed properties turn the periodicity text into a day or month step, falling back
 * to 1 day or 12 months for unmatched text. Linked clients are attached through
 * AdicionaClienteVinculado, which subscribes each one to this object's PropertyChanged. This lets
 * a later change of Id or Repositorio flow down to them. Removal methods undo that subscription
 * before dropping the client from the list.
 */
namespace Domain.Obrigacoes
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// The nested ClienteVinculado class holds the per-client link to an obligation and listens for
    /// changes on its parent.
    /// </summary>
    public class ObrigacaoBO : BasicBO
    {
        private string nome;

        /// <summary>
        /// Setter pattern used by the properties below: the value is stored and the event raised
        /// only on a real change. Strings compare ordinally and case-sensitively, while bool and
        /// int compare by value.
        /// </summary>
        public string Nome
        {
            get
            {
                return nome;
            }

            set
            {
                if (string.Equals(nome, value, StringComparison.Ordinal))
                {
                    return;
                }

                nome = value;
                OnPropertyChanged(JsonResources.Nome);
            }
        }

        private bool recorrente;

        public bool Recorrente
        {
            get
            {
                return recorrente;
            }

            set
            {
                if (recorrente == value)
                {
                    return;
                }

                recorrente = value;
                OnPropertyChanged(JsonResources.Recorrente);
            }
        }

        private string periodicidade;

        /// <summary>
        /// Text key of the schedule. The computed IsDiaria, IsIncrementoDiario, IsIncrementoMensal,
        /// IncrementoDiario and IncrementoMensal values all derive from it.
        /// </summary>
        public string Periodicidade
        {
            get
            {
                return periodicidade;
            }

            set
            {
                if (string.Equals(periodicidade, value, StringComparison.Ordinal))
                {
                    return;
                }

                periodicidade = value;
                // The computed properties have no setters of their own, so their notifications are
                // raised here whenever the source text changes. Periodicidade itself is announced
                // last.
                OnPropertyChanged(JsonResources.IsDiaria);
                OnPropertyChanged(JsonResources.IsIncrementoDiario);
                OnPropertyChanged(JsonResources.IsIncrementoMensal);
                OnPropertyChanged(JsonResources.IncrementoDiario);
                OnPropertyChanged(JsonResources.IncrementoMensal);
                OnPropertyChanged(JsonResources.Periodicidade);
            }
        }

        private bool diaUtil;

        public bool DiaUtil 
        {
            get
            {
                return diaUtil;
            }

            set
            {
                if (diaUtil == value)
                {
                    return;
                }

                diaUtil = value;
                OnPropertyChanged(JsonResources.DiaUtil);
            }
        }

        private int dia;

        /// <summary>
        /// Stored without any range check, so values outside a month's days are kept as given.
        /// </summary>
        public int Dia
        {
            get
            {
                return dia;
            }

            set
            {
                if (dia == value)
                {
                    return;
                }

                dia = value;
                OnPropertyChanged(JsonResources.Dia);
            }
        }

        private int mesInicial;

        /// <summary>
        /// Kept as a plain int with no range check, and 0 is the unset default.
        /// </summary>
        public int MesInicial
        {
            get
            {
                return mesInicial;
            }

            set
            {
                if (mesInicial == value)
                {
                    return;
                }

                mesInicial = value;
                OnPropertyChanged(JsonResources.MesInicial);
            }
        }

        private int anoInicial;

        public int AnoInicial
        {
            get
            {
                return anoInicial;
            }

            set
            {
                if (anoInicial == value)
                {
                    return;
                }

                anoInicial = value;
                OnPropertyChanged(JsonResources.AnoInicial);
            }
        }

        private bool anteciparDiasNaoUteis;

        public bool AnteciparDiasNaoUteis
        {
            get
            {
                return anteciparDiasNaoUteis;
            }

            set
            {
                if (anteciparDiasNaoUteis == value)
                {
                    return;
                }

                anteciparDiasNaoUteis = value;
                OnPropertyChanged(JsonResources.AnteciparDiasNaoUteis);
            }
        }

        private bool documentoObrigatorio;

        public bool DocumentoObrigatorio
        {
            get
            {
                return documentoObrigatorio;
            }

            set
            {
                if (documentoObrigatorio == value)
                {
                    return;
                }

                documentoObrigatorio = value;
                OnPropertyChanged(JsonResources.DocumentoObrigatorio);
            }
        }

        private string observacao;

        public string Observacao
        {
            get
            {
                return observacao;
            }

            set
            {
                if (string.Equals(observacao, value, StringComparison.Ordinal))
                {
                    return;
                }

                observacao = value;
                OnPropertyChanged(JsonResources.Observacao);
            }
        }

        private bool ativo;

        public bool Ativo
        {
            get
            {
                return ativo;
            }

            set
            {
                if (ativo == value)
                {
                    return;
                }

                ativo = value;
                OnPropertyChanged(JsonResources.Ativo);
            }
        }

        private string tipo;

        public string Tipo
        {
            get
            {
                return tipo;
            }

            set
            {
                if (string.Equals(tipo, value, StringComparison.Ordinal))
                {
                    return;
                }

                tipo = value;
                OnPropertyChanged(JsonResources.Tipo);
            }
        }

        private bool prazoPorCliente;

        public bool PrazoPorCliente
        {
            get
            {
                return prazoPorCliente;
            }

            set
            {
                if (prazoPorCliente == value)
                {
                    return;
                }

                prazoPorCliente = value;
                OnPropertyChanged(JsonResources.PrazoPorCliente);
            }
        }

        private bool avisarCliente;

        public bool AvisarCliente
        {
            get
            {
                return avisarCliente;
            }

            set
            {
                if (avisarCliente == value)
                {
                    return;
                }

                avisarCliente = value;
                OnPropertyChanged(JsonResources.AvisarCliente);
            }
        }

        private bool avisarUsuario;

        public bool AvisarUsuario
        {
            get
            {
                return avisarUsuario;
            }

            set
            {
                if (avisarUsuario == value)
                {
                    return;
                }

                avisarUsuario = value;
                OnPropertyChanged(JsonResources.AvisarUsuario);
            }
        }

        private int diasPrimeiroAviso;

        public int DiasPrimeiroAviso
        {
            get
            {
                return diasPrimeiroAviso;
            }

            set
            {
                if (diasPrimeiroAviso == value)
                {
                    return;
                }

                diasPrimeiroAviso = value;
                OnPropertyChanged(JsonResources.DiasPrimeiroAviso);
            }
        }

        private int diasSegundoAviso;

        public int DiasSegundoAviso
        {
            get
            {
                return diasSegundoAviso;
            }

            set
            {
                if (diasSegundoAviso == value)
                {
                    return;
                }

                diasSegundoAviso = value;
                OnPropertyChanged(JsonResources.DiasSegundoAviso);
            }
        }

        private bool avisarClienteAposVencimento;

        public bool AvisarClienteAposVencimento
        {
            get
            {
                return avisarClienteAposVencimento;
            }

            set
            {
                if (avisarClienteAposVencimento == value)
                {
                    return;
                }

                avisarClienteAposVencimento = value;
                OnPropertyChanged(JsonResources.AvisarClienteAposVencimento);
            }
        }

        private bool avisarUsuarioAposVencimento;

        public bool AvisarUsuarioAposVencimento
        {
            get
            {
                return avisarUsuarioAposVencimento;
            }

            set
            {
                if (avisarUsuarioAposVencimento == value)
                {
                    return;
                }

                avisarUsuarioAposVencimento = value;
                OnPropertyChanged(JsonResources.AvisarUsuarioAposVencimento);
            }
        }

        private bool isIncluirSabados;

        public bool IsIncluirSabados
        {
            get
            {
                return isIncluirSabados;
            }

            set
            {
                if (isIncluirSabados == value)
                {
                    return;
                }

                isIncluirSabados = value;
                OnPropertyChanged(JsonResources.IsIncluirSabados);
            }
        }

        private bool isIncluirDomingos;

        public bool IsIncluirDomingos
        {
            get
            {
                return isIncluirDomingos;
            }

            set
            {
                if (isIncluirDomingos == value)
                {
                    return;
                }

                isIncluirDomingos = value;
                OnPropertyChanged(JsonResources.IsIncluirDomingos);
            }
        }

        /// <summary>
        /// Get-only and created with the object, so it is never null. Adding to it directly
        /// bypasses AdicionaClienteVinculado, and such a client is not subscribed to changes.
        /// </summary>
        public List<ClienteVinculado> ClientesVinculados { get; } = new List<ClienteVinculado>();

        public bool IsDiaria
        {
            // Exact ordinal match, so the accented text "Diária" is required. Any other spelling
            // or casing yields false.
            get { return Periodicidade == "Diária"; }
        }

        public bool IsIncrementoDiario
        {
            get
            {
                // Membership in a fixed set of periodicity names from the constants class decides
                // the result.
                return Constants.Constants.PeriodicidadeDeObrigacao.PeriodicidadesDeIncrementoDiario.Contains(Periodicidade);
            }
        }

        public bool IsIncrementoMensal
        {
            get
            {
                return Constants.Constants.PeriodicidadeDeObrigacao.PeriodicidadesDeIncrementoMensal.Contains(Periodicidade);
            }
        }

        /// <summary>
        /// Step in days between occurrences: "Semanal" gives 7, while "Diária", null and every
        /// other text give 1.
        /// </summary>
        public int IncrementoDiario
        {
            get 
            {
                switch (Periodicidade)
                {
                    case "Diária":
                        return 1;

                    case "Semanal":
                        return 7;

                    default:
                        return 1;
                }
            }
        }

        /// <summary>
        /// Step in months between occurrences: for example "Trimestral" gives 3 and "Semestral"
        /// gives 6. Any unmatched text, including null, falls through and gives 12, the same as
        /// "Anual".
        /// </summary>
        public int IncrementoMensal
        {
            get
            {
                switch (Periodicidade)
                {
                    case "Mensal":
                        return 1;

                    case "Bimestral":
                        return 2;

                    case "Trimestral":
                        return 3;

                    case "Semestral":
                        return 6;

                    case "Anual":
                        return 12;
                }

                return 12;
            }
        }

        /// <summary>
        /// Stamps the client with this obligation's current Id and repository, then subscribes its
        /// handler so later changes to Id or Repositorio reach it. Adding the same instance twice
        /// subscribes it twice and lists it twice.
        /// </summary>
        public void AdicionaClienteVinculado(ClienteVinculado clienteVinculado)
        {
            // If this obligation has no final Id yet, the subscription below updates the client
            // once Id changes.
            clienteVinculado.IdObrigacao = Id;
            clienteVinculado.Repositorio = repositorio;
            PropertyChanged += clienteVinculado.ObrigacaoChanged;
            ClientesVinculados.Add(clienteVinculado);
        }

        /// <summary>
        /// Adds each client through AdicionaClienteVinculado, so every one is stamped and
        /// subscribed. A null sequence throws on enumeration.
        /// </summary>
        public void AdicionaClientesVinculados(IEnumerable<ClienteVinculado> clientesVinculados)
        {
            foreach (ClienteVinculado clienteVinculado in clientesVinculados)
                AdicionaClienteVinculado(clienteVinculado);
        }

        /// <summary>
        /// Unsubscribes once and removes the first matching entry. Removing a client that was never
        /// added changes nothing.
        /// </summary>
        public void RemoveClienteVinculado(ClienteVinculado clienteVinculado)
        {
            PropertyChanged -= clienteVinculado.ObrigacaoChanged;
            ClientesVinculados.Remove(clienteVinculado);
        }

        public void RemoveClientesVinculados(IEnumerable<ClienteVinculado> clientesVinculados)
        {
            foreach (ClienteVinculado clienteVinculado in clientesVinculados)
                RemoveClienteVinculado(clienteVinculado);
        }

        public void RemoveClientesVinculados()
        {
            // Handlers are detached before clearing, since the list would no longer reach them
            // afterwards. The loop only reads the list, so enumerating it here is allowed.
            foreach (ClienteVinculado clienteVinculado in ClientesVinculados)
                PropertyChanged -= clienteVinculado.ObrigacaoChanged;
            ClientesVinculados.Clear();
        }
        /// <summary>
        /// Link between an obligation and one client. The nullable schedule fields distinguish "no
        /// value" (null) from 0.
        /// </summary>
        public class ClienteVinculado : BasicBO
        {
            private int idObrigacao;

            public int IdObrigacao
            {
                get
                {
                    return idObrigacao;
                }

                set
                {
                    if (idObrigacao == value)
                    {
                        return;
                    }

                    idObrigacao = value;
                    OnPropertyChanged(JsonResources.IdObrigacao);
                }
            }

            private int idCliente;

            public int IdCliente
            {
                get
                {
                    return idCliente;
                }

                set
                {
                    if (idCliente == value)
                    {
                        return;
                    }

                    idCliente = value;
                    OnPropertyChanged(JsonResources.IdCliente);
                }
            }

            private int? idUsuario;

            public int? IdUsuario
            {
                get
                {
                    return idUsuario;
                }

                set
                {
                    // Nullable.Equals treats null and null as equal, but null and 0 as different.
                    // Going from null to 0 therefore raises the event.
                    if (Nullable.Equals(idUsuario, value))
                    {
                        return;
                    }

                    idUsuario = value;
                    OnPropertyChanged(JsonResources.IdUsuario);
                }
            }

            private int? dia;

            public int? Dia
            {
                get
                {
                    return dia;
                }

                set
                {
                    if (Nullable.Equals(dia, value))
                    {
                        return;
                    }

                    dia = value;
                    OnPropertyChanged(JsonResources.Dia);
                }
            }

            private int? mesInicial;

            public int? MesInicial
            {
                get
                {
                    return mesInicial;
                }

                set
                {
                    if (Nullable.Equals(mesInicial, value))
                    {
                        return;
                    }

                    mesInicial = value;
                    OnPropertyChanged(JsonResources.MesInicial);
                }
            }

            private int? anoInicial;

            public int? AnoInicial
            {
                get
                {
                    return anoInicial;
                }

                set
                {
                    if (Nullable.Equals(anoInicial, value))
                    {
                        return;
                    }

                    anoInicial = value;
                    OnPropertyChanged(JsonResources.AnoInicial);
                }
            }

            private string email;

            public string Email
            {
                get
                {
                    return email;
                }

                set
                {
                    if (string.Equals(email, value, System.StringComparison.Ordinal))
                    {
                        return;
                    }

                    email = value;
                    OnPropertyChanged(JsonResources.Email);
                }
            }

            /// <summary>
            /// Reacts only to the literal names "Id" and "Repositorio" and ignores every other
            /// property. The sender is cast with as, so an event from anything other than an
            /// ObrigacaoBO yields null and throws on member access.
            /// </summary>
            public void ObrigacaoChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        // Goes through the IdObrigacao setter, so listeners of this client are
                        // notified when the obligation's id changes.
                        IdObrigacao = (sender as ObrigacaoBO).Id;
                        break;

                    case "Repositorio":
                        // Assigns the field directly, so unlike the id, no change notification is
                        // raised for the repository.
                        repositorio = (sender as ObrigacaoBO).Repositorio;
                        break;
                }
            }
        }
    }
}
