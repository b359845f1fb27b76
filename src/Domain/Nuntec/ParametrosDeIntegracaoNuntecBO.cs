/*
 * Keeps integration settings: the active flag, server address, user name, Senha,
 * DataEHoraDoUltimoAbastecimento, and a consumption account and cost center referenced by id.
 * Every setter returns early on an equal value. Otherwise it raises PropertyChanged with the jr
 * argument of each property whose value depends on the changed one. The account and cost center
 * objects are loaded lazily through Repositorio and stay cached until their id changes. Atualiza
 * copies edited values in from a DTO and GeraDTO builds a DTO back out, so Repositorio must be set
 * first whenever an id is present.
 */
namespace Domain.Nuntec
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using DataTransfer.DTO;

    public class ParametrosDeIntegracaoNuntecBO : INotifyPropertyChanged
    {
        private int? idContaContabilConsumo;
        private int? idCentroDeCustosConsumo;
        private ContabilidadeGerencial.ContaContabilBO contaContabilConsumo;
        private ContabilidadeGerencial.CentroDeCustoBO centroDeCustosConsumo;
        private Domain.interfaces.IRepositorio repositorio;
        private bool isIntegracaoAtiva;
        private string enderecoDoServidor;
        private string nomeDoUsuario;
        private string senha;
        private DateTime? dataEHoraDoUltimoAbastecimento;

        /// <summary>
        /// NonSerialized on the event's backing field keeps subscribed handlers out of binary
        /// serialization of the object.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// IgnoreDataMember keeps the repository out of data-contract serialization.
        /// </summary>
        [IgnoreDataMember]
        public Domain.interfaces.IRepositorio Repositorio
        {
            get => repositorio;
            set
            {
                ParametrosDeIntegracaoNuntecBO bo = this;
                // Static Equals compares by reference unless the repository type overrides Equals,
                // so assigning the same instance raises nothing.
                if (Equals(repositorio, value)) { return; }
                repositorio = value;
                // Both lookups resolve through Repositorio, so notifications are raised for them
                // as well. Their cached objects are kept, not cleared.
                bo.OnPropertyChanged(jr.ContaContabilConsumo);
                bo.OnPropertyChanged(jr.CentroDeCustosConsumo);
                bo.OnPropertyChanged(jr.Repositorio);
            }
        }
        public bool IsIntegracaoAtiva
        {
            get => isIntegracaoAtiva;
            set
            {
                ParametrosDeIntegracaoNuntecBO bo = this;
                if (isIntegracaoAtiva == value) { return; }
                isIntegracaoAtiva = value;
                bo.OnPropertyChanged(jr.IsIntegracaoAtiva);
            }
        }
        public string EnderecoDoServidor
        {
            get => enderecoDoServidor;
            set
            {
                ParametrosDeIntegracaoNuntecBO bo = this;
                if (string.Equals(enderecoDoServidor, value, StringComparison.Ordinal)) { return; }
                enderecoDoServidor = value;
                bo.OnPropertyChanged(jr.EnderecoDoServidor);
            }
        }
        public string NomeDoUsuario
        {
            get => nomeDoUsuario;
            set
            {
                ParametrosDeIntegracaoNuntecBO bo = this;
                if (string.Equals(nomeDoUsuario, value, StringComparison.Ordinal)) { return; }
                nomeDoUsuario = value;
                bo.OnPropertyChanged(jr.NomeDoUsuario);
            }
        }
        public string Senha
        {
            get => senha;
            set
            {
                ParametrosDeIntegracaoNuntecBO bo = this;
                // Ordinal comparison, so a value that differs only in case still counts as a
                // change.
                if (string.Equals(senha, value, StringComparison.Ordinal)) { return; }
                senha = value;
                bo.OnPropertyChanged(jr.Senha);
            }
        }
        public int? IdContaContabilConsumo
        {
            get => idContaContabilConsumo;
            set
            {
                ParametrosDeIntegracaoNuntecBO bo = this;
                if (idContaContabilConsumo == value) { return; }
                idContaContabilConsumo = value;
                // Dropping the cached account makes the next ContaContabilConsumo read query the
                // new id, or return null when the id is null.
                contaContabilConsumo = null;
                bo.OnPropertyChanged(jr.ContaContabilConsumo);
                // CentroDeCustosConsumo is notified as well, even though only the account id
                // changed.
                bo.OnPropertyChanged(jr.CentroDeCustosConsumo);
                bo.OnPropertyChanged(jr.IdContaContabilConsumo);
            }
        }
        public int? IdCentroDeCustosConsumo
        {
            get => idCentroDeCustosConsumo;
            set
            {
                ParametrosDeIntegracaoNuntecBO bo = this;
                if (idCentroDeCustosConsumo == value) { return; }
                idCentroDeCustosConsumo = value;
                // Same reset as the account: the next CentroDeCustosConsumo read queries the new
                // id.
                centroDeCustosConsumo = null;
                bo.OnPropertyChanged(jr.CentroDeCustosConsumo);
                bo.OnPropertyChanged(jr.IdCentroDeCustosConsumo);
            }
        }
        public DateTime? DataEHoraDoUltimoAbastecimento
        {
            get => dataEHoraDoUltimoAbastecimento;
            set
            {
                ParametrosDeIntegracaoNuntecBO bo = this;
                if (dataEHoraDoUltimoAbastecimento == value) { return; }
                dataEHoraDoUltimoAbastecimento = value;
                bo.OnPropertyChanged(jr.DataEHoraDoUltimoAbastecimento);
            }
        }

        [IgnoreDataMember]
        public ContabilidadeGerencial.ContaContabilBO ContaContabilConsumo
        {
            get
            {
                if (contaContabilConsumo != null) { return contaContabilConsumo; }
                // A null id returns null without using Repositorio. Otherwise Repositorio must be
                // set, or the next line throws NullReferenceException.
                if (idContaContabilConsumo == null) { return null; }
                contaContabilConsumo = Repositorio.ContasContabeis.ConsultaConta(idContaContabilConsumo.Value);
                if (contaContabilConsumo == null)
                {
                    // A missing account throws and leaves the cache null, so every later read
                    // repeats the lookup.
                    throw new Exception($"Conta contábil {idContaContabilConsumo} não encontrada!");
                }

                // An account that already carries a repository keeps it. Only a null one is filled
                // with this object's Repositorio.
                contaContabilConsumo.Repositorio = contaContabilConsumo.Repositorio ?? Repositorio;
                return contaContabilConsumo;
            }
        }

        [IgnoreDataMember]
        public ContabilidadeGerencial.CentroDeCustoBO CentroDeCustosConsumo
        {
            get
            {
                if (centroDeCustosConsumo != null) { return centroDeCustosConsumo; }
                if (idCentroDeCustosConsumo == null) { return null; }
                centroDeCustosConsumo = Repositorio.CentrosDeCustos.Consulta(idCentroDeCustosConsumo.Value);
                if (centroDeCustosConsumo == null)
                {
                    throw new Exception($"Centro de custos {idCentroDeCustosConsumo} não encontrado!");
                }

                centroDeCustosConsumo.Repositorio = centroDeCustosConsumo.Repositorio ?? Repositorio;
                return centroDeCustosConsumo;
            }
        }

        /// <summary>
        /// Ids come from the nested DTOs, so a null account or cost center DTO clears that id and
        /// its cache. DataEHoraDoUltimoAbastecimento and Repositorio are left unchanged.
        /// </summary>
        public void Atualiza(ParametrosDeIntegracaoNuntecDTO parametrosDTO)
        {
            EnderecoDoServidor = parametrosDTO.EnderecoDoServidor;
            IdCentroDeCustosConsumo = parametrosDTO.CentroDeCustosConsumo?.Id;
            IdContaContabilConsumo = parametrosDTO.ContaContabilConsumo?.Id;
            IsIntegracaoAtiva = parametrosDTO.IsIntegracaoAtiva;
            NomeDoUsuario = parametrosDTO.NomeDoUsuario;
            Senha = parametrosDTO.Senha;
        }

        public ParametrosDeIntegracaoNuntecDTO GeraDTO()
        {
            // Building the DTO runs both lookups when their ids are set, so a missing account or
            // cost center throws here. Inside the account DTO, ContaContabilConsumo is read first,
            // which fills contaContabilConsumo before CodigoReduzido and Nome read that field
            // directly. Moving those two above it would read a null field.
            return new ParametrosDeIntegracaoNuntecDTO
            {
                DataEHoraDoUltimoAbastecimento = DataEHoraDoUltimoAbastecimento,
                EnderecoDoServidor = EnderecoDoServidor,
                CentroDeCustosConsumo = IdCentroDeCustosConsumo != null ? new ParametrosDeIntegracaoNuntecDTO.CentroDeCustoDTO
                {
                    Id = IdCentroDeCustosConsumo.Value,
                    Nome = CentroDeCustosConsumo.Nome
                } : null,
                ContaContabilConsumo = IdContaContabilConsumo != null ? new ParametrosDeIntegracaoNuntecDTO.ContaContabilDTO
                {
                    Id = IdContaContabilConsumo.Value,
                    IsExigeCentroDeCustos = ContaContabilConsumo.ExigeCentroDeCustos,
                    Classificacao = ContaContabilConsumo.Classificacao,
                    CodigoReduzido = contaContabilConsumo.CodigoReduzido,
                    Nome = contaContabilConsumo.Nome
                } : null,
                IsIntegracaoAtiva = IsIntegracaoAtiva,
                NomeDoUsuario = NomeDoUsuario,
                Senha = Senha
            };
        }

        /// <summary>
        /// With no subscribers, PropertyChanged is null and the call does nothing.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
