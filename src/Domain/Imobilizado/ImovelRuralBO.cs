/*
 * Models a rural property: its registry, tax and address fields, plus two child lists of
 * Contraparte and Exploracao entries. Each setter skips unchanged values and otherwise raises a
 * change notification through BasicBO. Setting a foreign-key id also clears the cached related
 * object, so its getter reloads it through the repository on the next read. Children are attached
 * through the Adiciona methods, which copy the parent's Id and repository and subscribe the child
 * to the parent's PropertyChanged; the Remove methods undo that subscription. Atualiza copies a
 * DTO onto the object, rebuilding both child lists while reusing existing children matched by Id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Domain.Imobilizado
{
    public class ImovelRuralBO : BasicBO
    {
        private Int32 idMunicipio;


        /// <summary>
        /// A null id means the property has no registration. In that case InscricaoEstadual returns
        /// null without querying the repository.
        /// </summary>
        private Nullable<Int32> idInscricaoEstadual;


        /// <summary>
        /// municipio and inscricaoEstadual are lazy caches. The getters fill them, and the
        /// IdMunicipio and IdInscricaoEstadual setters clear them.
        /// </summary>
        private Domain.Financeiro.MunicipioBO municipio;


        private Domain.Vendas.InscricaoEstadualBO inscricaoEstadual;


        private String matricula;


        private String nirf;


        private String caepf;


        private Boolean isImovelPrincipalDaInscricao;


        private Boolean isHabilitadoParaLancamentos;


        private String nome;


        private String endereco;


        private String numero;


        private String complemento;


        private String bairro;


        private String cep;

        public String Matricula
        {
            get
            {
                return matricula;
            }
            set
            {
                if (String.Equals(matricula, value, StringComparison.Ordinal))
                    return;
                matricula = value;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.Matricula);
            }
        }

        public String Nirf
        {
            get
            {
                return nirf;
            }
            set
            {
                if (String.Equals(nirf, value, StringComparison.Ordinal))
                    return;
                nirf = value;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.Nirf);
            }
        }

        public String Caepf
        {
            get
            {
                return caepf;
            }
            set
            {
                if (String.Equals(caepf, value, StringComparison.Ordinal))
                    return;
                caepf = value;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.Caepf);
            }
        }

        public Nullable<Int32> IdInscricaoEstadual
        {
            get
            {
                return idInscricaoEstadual;
            }
            set
            {
                // Nullable.Equals treats two nulls as equal and null versus a value as different.
                // Assigning null over null therefore raises nothing.
                if (Nullable.Equals(idInscricaoEstadual, value))
                    return;
                idInscricaoEstadual = value;
                // Dropping the cache makes the next InscricaoEstadual read load the object for the
                // new id. Its notification is raised alongside the id's because that derived value
                // changes too.
                inscricaoEstadual = null;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.InscricaoEstadual);
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.IdInscricaoEstadual);
            }
        }

        public Boolean IsImovelPrincipalDaInscricao
        {
            get
            {
                return isImovelPrincipalDaInscricao;
            }
            set
            {
                if (isImovelPrincipalDaInscricao == value)
                    return;
                isImovelPrincipalDaInscricao = value;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.IsImovelPrincipalDaInscricao);
            }
        }

        public Boolean IsHabilitadoParaLancamentos
        {
            get
            {
                return isHabilitadoParaLancamentos;
            }
            set
            {
                if (isHabilitadoParaLancamentos == value)
                    return;
                isHabilitadoParaLancamentos = value;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.IsHabilitadoParaLancamentos);
            }
        }

        public String Nome
        {
            get
            {
                return nome;
            }
            set
            {
                if (String.Equals(nome, value, StringComparison.Ordinal))
                    return;
                nome = value;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.Nome);
            }
        }

        public String Endereco
        {
            get
            {
                return endereco;
            }
            set
            {
                if (String.Equals(endereco, value, StringComparison.Ordinal))
                    return;
                endereco = value;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.Endereco);
            }
        }

        public String Numero
        {
            get
            {
                return numero;
            }
            set
            {
                if (String.Equals(numero, value, StringComparison.Ordinal))
                    return;
                numero = value;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.Numero);
            }
        }

        public String Complemento
        {
            get
            {
                return complemento;
            }
            set
            {
                if (String.Equals(complemento, value, StringComparison.Ordinal))
                    return;
                complemento = value;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.Complemento);
            }
        }

        public String Bairro
        {
            get
            {
                return bairro;
            }
            set
            {
                if (String.Equals(bairro, value, StringComparison.Ordinal))
                    return;
                bairro = value;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.Bairro);
            }
        }

        public Int32 IdMunicipio
        {
            get
            {
                return idMunicipio;
            }
            set
            {
                if (idMunicipio == value)
                    return;
                idMunicipio = value;
                // Same pattern as IdInscricaoEstadual: clearing municipio forces a reload for the
                // new id, and Municipio is announced as changed.
                municipio = null;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.Municipio);
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.IdMunicipio);
            }
        }

        public String Cep
        {
            get
            {
                return cep;
            }
            set
            {
                if (String.Equals(cep, value, StringComparison.Ordinal))
                    return;
                cep = value;
                this.OnPropertyChanged(ImovelRuralBOChangesProperty.Cep);
            }
        }

        public Domain.Financeiro.MunicipioBO Municipio
        {
            get
            {
                // Loads once per idMunicipio. There is no "no value" case here, so even the
                // default id is queried. A missing municipality throws, and the loaded object
                // keeps its own repository if it already has one.
                if (municipio != null)
                    return municipio;
                municipio = this.repositorio.Municipios.ConsultaMunicipio(this.idMunicipio);
                if (municipio == null)
                    throw new Exception(String.Format("Município {0} não encontrado!", this.idMunicipio));
                municipio.Repositorio = municipio.Repositorio ?? this.repositorio;
                return municipio;
            }
        }

        public Domain.Vendas.InscricaoEstadualBO InscricaoEstadual
        {
            get
            {
                if (inscricaoEstadual != null)
                    return inscricaoEstadual;
                // Unlike Municipio, this getter overwrites the loaded object's repository with
                // this one unconditionally.
                if (!this.idInscricaoEstadual.HasValue)
                    return null;
                inscricaoEstadual = this.repositorio.InscricoesEstaduais.Consulta(this.idInscricaoEstadual.Value);
                if (inscricaoEstadual == null)
                    throw new Exception(String.Format("Inscrição estadual {0} não encontrada!", idInscricaoEstadual));
                inscricaoEstadual.Repositorio = this.repositorio;
                return inscricaoEstadual;
            }
        }

        /// <summary>
        /// These are read-only references created with the object, so only their contents change.
        /// Adding or removing through the list itself skips the PropertyChanged subscription that
        /// the Adiciona and Remove methods keep paired.
        /// </summary>
        public List<Contraparte> Contrapartes { get; } = new List<Contraparte>();
        public List<Exploracao> Exploracoes { get; } = new List<Exploracao>();

        /// <summary>
        /// The child takes this object's current Id and repository now. It is subscribed so that a
        /// later change to either property reaches it through ImovelChanged. Adding the same
        /// instance twice subscribes it twice and lists it twice.
        /// </summary>
        public void AdicionaContraparte(Contraparte contraparte)
        {
            contraparte.IdImovel = Id;
            contraparte.Repositorio = Repositorio;
            this.PropertyChanged += contraparte.ImovelChanged;
            Contrapartes.Add(contraparte);
        }
        public void AdicionaExploracao(Exploracao exploracao)
        {
            exploracao.IdImovel = Id;
            exploracao.Repositorio = Repositorio;
            this.PropertyChanged += exploracao.ImovelChanged;
            Exploracoes.Add(exploracao);
        }

        /// <summary>
        /// The sequence is enumerated directly with no null check, so a null argument throws here,
        /// unlike in RemoveContrapartes.
        /// </summary>
        public void AdicionaContrapartes(IEnumerable<Contraparte> contrapartes)
        {
            foreach (Contraparte contraparte in contrapartes)
                AdicionaContraparte(contraparte);
        }

        public void AdicionaExploracoes(IEnumerable<Exploracao> exploracoes)
        {
            foreach (Exploracao exploracao in exploracoes)
                AdicionaExploracao(exploracao);
        }

        /// <summary>
        /// The handler is detached before the child leaves the list so the parent no longer pushes
        /// changes to it. For an instance that was never attached, both the -= and List.Remove do
        /// nothing.
        /// </summary>
        public void RemoveContraparte(Contraparte contraparte)
        {
            this.PropertyChanged -= contraparte.ImovelChanged;
            Contrapartes.Remove(contraparte);
        }
        public void RemoveExploracao(Exploracao exploracao)
        {
            this.PropertyChanged -= exploracao.ImovelChanged;
            Exploracoes.Remove(exploracao);
        }

        /// <summary>
        /// Do not pass the Contrapartes list itself, because removing from a list while enumerating
        /// it throws InvalidOperationException. Atualiza passes a ToList copy for this reason.
        /// </summary>
        public void RemoveContrapartes(IEnumerable<Contraparte> contrapartes)
        {
            if (contrapartes == null)
                return;
            foreach (Contraparte contraparte in contrapartes)
                RemoveContraparte(contraparte);
        }

        public void RemoveExploracoes(IEnumerable<Exploracao> exploracoes)
        {
            if (exploracoes == null)
                return;
            foreach (Exploracao exploracao in exploracoes)
                RemoveExploracao(exploracao);
        }

        /// <summary>
        /// Scalar fields are copied first, and the id setters clear cached related objects only
        /// when the id actually differs. TimeStamp is taken from the DTO as well. Both child lists
        /// are then rebuilt so they hold exactly the DTO's entries, in the DTO's order.
        /// </summary>
        public void Atualiza(DataTransfer.DTO.ImovelRuralDTO imovelDTO)
        {
            Bairro = imovelDTO.Bairro;
            Caepf = imovelDTO.Caepf;
            Cep = imovelDTO.Cep;
            Complemento = imovelDTO.Complemento;
            Endereco = imovelDTO.Endereco;
            IdMunicipio = imovelDTO.IdMunicipio;
            IdInscricaoEstadual = imovelDTO.IdInscricaoEstadual;
            IsHabilitadoParaLancamentos = imovelDTO.IsHabilitadoParaLancamentos;
            IsImovelPrincipalDaInscricao = imovelDTO.IsImovelPrincipalDaInscricao;
            Nirf = imovelDTO.Nirf;
            Matricula = imovelDTO.Matricula;
            Nome = imovelDTO.Nome;
            Numero = imovelDTO.Numero;
            TimeStamp = imovelDTO.TimeStamp;

            // Persisted children (Id > 0) are indexed by Id before they are detached, so the
            // instances survive for reuse. ToDictionary throws ArgumentException if two children
            // share the same Id.
            Dictionary<Int32, ImovelRuralBO.Contraparte> contrapartes = Contrapartes == null ? new Dictionary<int, Contraparte>()
                : Contrapartes.Where(p => p.Id > 0).ToDictionary(p => p.Id);
            // Every current child is detached and unsubscribed. Children that the DTO no longer
            // lists are not re-added, so they drop out.
            RemoveContrapartes(Contrapartes.ToList());
            
            foreach (DataTransfer.DTO.ImovelRuralDTO.Contraparte item in imovelDTO.Contrapartes)
            {
                // Example: existing children with Ids 5 and 7, and a DTO listing Ids 5 and 0.
                // Instance 5 is reused and updated, a new instance is created for Id 0, and 7 is
                // left detached.
                Domain.Imobilizado.ImovelRuralBO.Contraparte key = item.Id > 0 && contrapartes.ContainsKey(item.Id)
                    ? contrapartes[item.Id] : new Domain.Imobilizado.ImovelRuralBO.Contraparte();

                key.Cnpj = item.Cnpj;
                key.CodigoDoTipo = item.CodigoDoTipo;
                key.Cpf = item.Cpf;
                key.IdEmpresa = item.IdEmpresa;
                // This value does not last, because AdicionaContraparte right below overwrites
                // IdImovel with this object's Id.
                key.IdImovel = item.IdImovel;
                key.Natureza = item.Natureza;
                key.Nome = item.Nome;
                key.PercentagemDeParticipacao = item.PercentagemDeParticipacao;
                // Reattaching also resubscribes the child and resets its repository to this
                // object's.
                AdicionaContraparte(key);
            }

            // This repeats the Contraparte steps for the explorations: index persisted ones by Id,
            // detach them all, then reuse by Id or create new.
            var exploracoes = Exploracoes == null ? new Dictionary<int, Exploracao>()
                : Exploracoes.Where(p => p.Id > 0).ToDictionary(p => p.Id);
            RemoveExploracoes(Exploracoes.ToList());

            foreach (DataTransfer.DTO.ImovelRuralDTO.Exploracao item in imovelDTO.Exploracoes)
            {
                Domain.Imobilizado.ImovelRuralBO.Exploracao key = item.Id > 0 && exploracoes.ContainsKey(item.Id)
                    ? exploracoes[item.Id] : new Domain.Imobilizado.ImovelRuralBO.Exploracao();
                key.CodigoDoTipoDeExploracao = item.CodigoDoTipoDeExploracao;
                key.DataFinal = item.DataFinal;
                key.DataInicial = item.DataInicial;
                key.IdEmpresa = item.IdEmpresa;
                // As with contrapartes, AdicionaExploracao overwrites this with this object's Id.
                key.IdImovel = item.IdImovel;
                key.PercentagemDeParticipacao = item.PercentagemDeParticipacao;
                AdicionaExploracao(key);
            }
        }
        
        public class Contraparte : BasicBO
        {
            /// <summary>
            /// A nullable id means the counterpart may have no linked company. In that case Empresa
            /// returns null.
            /// </summary>
            private Nullable<Int32> idEmpresa;


            private Domain.ContabilidadeGerencial.EmpresaBO empresa;


            private Int32 idImovel;


            private Int32 codigoDoTipo;


            private String nome;


            private String natureza;


            private String cnpj;


            private String cpf;


            private Decimal percentagemDeParticipacao;

            public Int32 IdImovel
            {
                get
                {
                    return idImovel;
                }
                set
                {
                    if (idImovel == value)
                        return;
                    idImovel = value;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.IdImovel);
                }
            }

            public Int32 CodigoDoTipo
            {
                get
                {
                    return codigoDoTipo;
                }
                set
                {
                    if (codigoDoTipo == value)
                        return;
                    codigoDoTipo = value;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.CodigoDoTipo);
                }
            }

            public Nullable<Int32> IdEmpresa
            {
                get
                {
                    return idEmpresa;
                }
                set
                {
                    if (Nullable.Equals(idEmpresa, value))
                        return;
                    idEmpresa = value;
                    // Clearing the cache makes the next Empresa read load the company for the new
                    // id, so both the object and the id are announced as changed.
                    empresa = null;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.Empresa);
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.IdEmpresa);
                }
            }

            public String Nome
            {
                get
                {
                    return nome;
                }
                set
                {
                    if (String.Equals(nome, value, StringComparison.Ordinal))
                        return;
                    nome = value;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.Nome);
                }
            }

            public String Natureza
            {
                get
                {
                    return natureza;
                }
                set
                {
                    if (String.Equals(natureza, value, StringComparison.Ordinal))
                        return;
                    natureza = value;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.Natureza);
                }
            }

            public String Cnpj
            {
                get
                {
                    return cnpj;
                }
                set
                {
                    if (String.Equals(cnpj, value, StringComparison.Ordinal))
                        return;
                    cnpj = value;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.Cnpj);
                }
            }

            public String Cpf
            {
                get
                {
                    return cpf;
                }
                set
                {
                    if (String.Equals(cpf, value, StringComparison.Ordinal))
                        return;
                    cpf = value;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.Cpf);
                }
            }

            public Decimal PercentagemDeParticipacao
            {
                get
                {
                    return percentagemDeParticipacao;
                }
                set
                {
                    if (Decimal.Equals(percentagemDeParticipacao, value))
                        return;
                    percentagemDeParticipacao = value;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.PercentagemDeParticipacao);
                }
            }

            /// <summary>
            /// Handles only the "Id" and "Repositorio" property names and ignores all others. The
            /// Id case casts sender to ImovelRuralBO, so this handler must be subscribed only to an
            /// ImovelRuralBO. The repository is assigned to the field directly, not through the
            /// Repositorio property.
            /// </summary>
            public void ImovelChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdImovel = ((ImovelRuralBO)sender).Id;
                        break;
                    case "Repositorio":
                        this.repositorio = ((BasicBO)sender).Repositorio;
                        break;
                }
            }

            public Domain.ContabilidadeGerencial.EmpresaBO Empresa
            {
                get
                {
                    // Loads the company once per IdEmpresa through this child's repository. The
                    // loaded company keeps its own repository if it already has one.
                    if (empresa != null)
                        return empresa;
                    if (!this.idEmpresa.HasValue)
                        return null;
                    empresa = this.repositorio.Empresas.ConsultaEmpresa(idEmpresa.Value);
                    if (empresa.Repositorio == null)
                        empresa.Repositorio = this.repositorio;
                    return empresa;
                }
            }


        }

        public class Exploracao : BasicBO
        {
            /// <summary>
            /// Unlike in Contraparte, this id is not nullable, so Empresa always queries and never
            /// returns null for a missing id.
            /// </summary>
            private Int32 idEmpresa;


            private Domain.ContabilidadeGerencial.EmpresaBO empresa;


            private Int32 idImovel;


            private DateTime dataInicial;


            private Nullable<DateTime> dataFinal;


            private Int32 codigoDoTipoDeExploracao;


            private Decimal percentagemDeParticipacao;

            public Int32 IdImovel
            {
                get
                {
                    return idImovel;
                }
                set
                {
                    if (idImovel == value)
                        return;
                    idImovel = value;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.IdImovel);
                }
            }

            public Int32 IdEmpresa
            {
                get
                {
                    return idEmpresa;
                }
                set
                {
                    if (idEmpresa == value)
                        return;
                    idEmpresa = value;
                    empresa = null;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.Empresa);
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.IdEmpresa);
                }
            }

            public DateTime DataInicial
            {
                get
                {
                    return dataInicial;
                }
                set
                {
                    // DateTime.Equals compares ticks and ignores Kind. Unlike
                    // Leitura.DataDeReferencia, the value is stored with its Kind as given.
                    if (DateTime.Equals(dataInicial, value))
                        return;
                    dataInicial = value;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.DataInicial);
                }
            }

            public Nullable<DateTime> DataFinal
            {
                get
                {
                    return dataFinal;
                }
                set
                {
                    if (Nullable.Equals(dataFinal, value))
                        return;
                    dataFinal = value;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.DataFinal);
                }
            }

            public Int32 CodigoDoTipoDeExploracao
            {
                get
                {
                    return codigoDoTipoDeExploracao;
                }
                set
                {
                    if (codigoDoTipoDeExploracao == value)
                        return;
                    codigoDoTipoDeExploracao = value;
                    // IsCondominio and IsParceria are computed from this code, so their
                    // notifications are raised whenever the code changes.
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.IsCondominio);
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.IsParceria);
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.CodigoDoTipoDeExploracao);
                }
            }
            public Decimal PercentagemDeParticipacao
            {
                get
                {
                    return percentagemDeParticipacao;
                }
                set
                {
                    if (Decimal.Equals(percentagemDeParticipacao, value))
                        return;
                    percentagemDeParticipacao = value;
                    this.OnPropertyChanged(ImovelRuralBOChangesProperty.PercentagemDeParticipacao);
                }
            }

            public Boolean IsCondominio
            {
                get
                {
                    // True only when the stored code equals the Condominio constant's Codigo cast
                    // to Int32. IsParceria below works the same way against Parceria.
                    return CodigoDoTipoDeExploracao == (Int32)Constants.VO.TipoDeExploracaoDeImovelRuralVO.Condominio.Codigo;
                }
            }

            public Boolean IsParceria
            {
                get
                {
                    return CodigoDoTipoDeExploracao == (Int32)Constants.VO.TipoDeExploracaoDeImovelRuralVO.Parceria.Codigo;
                }
            }
            public Domain.ContabilidadeGerencial.EmpresaBO Empresa
            {
                get
                {
                    if (empresa != null)
                        return empresa;
                    // The repository comes from AdicionaExploracao or from a later Repositorio
                    // change on the parent. A child never attached to a property throws here, and
                    // so does a company id the repository cannot find.
                    if (repositorio == null)
                        throw new Exception("Repositorio não disponível!");
                    empresa = repositorio.Empresas.ConsultaEmpresa(idEmpresa);
                    if (empresa == null)
                        throw new Exception("Empresa não encontrada!");
                    empresa.Repositorio = empresa.Repositorio ?? repositorio;
                    return empresa;
                }
            }

            /// <summary>
            /// Same contract as Contraparte.ImovelChanged: sender must be an ImovelRuralBO, and
            /// only Id and Repositorio changes are copied.
            /// </summary>
            public void ImovelChanged(object sender, PropertyChangedEventArgs e)
            {
                switch (e.PropertyName)
                {
                    case "Id":
                        IdImovel = ((ImovelRuralBO)sender).Id;
                        break;
                    case "Repositorio":
                        repositorio = ((BasicBO)sender).Repositorio;
                        break;
                }
            }
        }



    }
}
