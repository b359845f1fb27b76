/*
 * Holds one address of a company: street fields, CEP, state registration, a route text, a
 * municipality id and flags for the roles the address plays (correspondence, delivery, billing,
 * invoicing, head office). Every setter returns early when the value is unchanged and otherwise
 * stores it and calls OnPropertyChanged. The municipality is loaded lazily through the inherited
 * repositorio and cached until IdMunicipio changes.
 */
using System;

using DataTransfer.DTO;
using Domain.Financeiro;
using Domain.interfaces;

namespace Domain.ContabilidadeGerencial
{
    public class EnderecoDeEmpresaBO : BasicBO
    {
        private int idEmpresa;
        private string logradouro;
        private string numero;
        private string complemento;
        private string bairro;
        private string cep;
        private int idMunicipio;
        private MunicipioBO municipio;
        private bool isCorrespondencia;
        private bool isEntrega;
        private bool isCobranca;
        private bool isFaturamento;
        private bool isSede;
        private string inscricaoEstadual;
        private string roteiro;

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
        public string Logradouro
        {
            get { return logradouro; }
            set
            {
                // Ordinal comparison is exact and case-sensitive: "Rua A" to "rua a" counts as a
                // change, null to null does not, and null to "" does.
                if (string.Equals(logradouro, value, StringComparison.Ordinal)) return;
                logradouro = value;
                OnPropertyChanged("Logradouro");
            }
        }
        public string Numero
        {
            get { return numero; }
            set
            {
                if (string.Equals(numero, value, StringComparison.Ordinal)) return;
                numero = value;
                OnPropertyChanged("Numero");
            }
        }
        public string Complemento
        {
            get { return complemento; }
            set
            {
                if (string.Equals(complemento, value, StringComparison.Ordinal)) return;
                complemento = value;
                OnPropertyChanged("Complemento");
            }
        }
        public string Bairro
        {
            get { return bairro; }
            set
            {
                if (string.Equals(bairro, value, StringComparison.Ordinal)) return;
                bairro = value;
                OnPropertyChanged("Bairro");
            }
        }
        public string Cep
        {
            get { return cep; }
            set
            {
                // The CEP is stored as given with no format check, so "01310-100" and "01310100"
                // are different values here.
                if (string.Equals(cep, value, StringComparison.Ordinal)) return;
                cep = value;
                OnPropertyChanged("Cep");
            }
        }
        public int IdMunicipio
        {
            get { return idMunicipio; }
            set
            {
                if (idMunicipio == value) return;
                idMunicipio = value;
                // Municipio is notified before IdMunicipio, and then the cached object is dropped,
                // so the next read of Municipio queries the repository with the new id.
                OnPropertyChanged(nameof(Municipio));
                OnPropertyChanged(nameof(IdMunicipio));
                municipio = null;
            }
        }
        /// <summary>
        /// On first read this loads the municipality by idMunicipio and caches it. An id that
        /// matches no municipality throws instead of returning null. An IdMunicipio that was never
        /// set stays 0 and is queried as 0.
        /// </summary>
        public Domain.Financeiro.MunicipioBO Municipio
        {
            get
            {
                if (municipio != null) return municipio;
                municipio = repositorio.Municipios.ConsultaMunicipio(idMunicipio);
                if (municipio == null) throw new Exception("Município não encontrado!");
                // A repository the loaded municipality already has is kept; this object's is used
                // only when that one is null.
                municipio.Repositorio = municipio.Repositorio ?? repositorio;
                return municipio;
            }
        }
        /// <summary>
        /// The five role flags are independent booleans, and this class enforces no combination:
        /// one address can be both IsSede and IsCobranca, or neither.
        /// </summary>
        public bool IsCorrespondencia
        {
            get { return isCorrespondencia; }
            set
            {
                if (isCorrespondencia == value) return;
                isCorrespondencia = value;
                OnPropertyChanged("IsCorrespondencia");
            }
        }
        public bool IsEntrega
        {
            get { return isEntrega; }
            set
            {
                if (isEntrega == value) return;
                isEntrega = value;
                OnPropertyChanged("IsEntrega");
            }
        }
        public bool IsCobranca
        {
            get { return isCobranca; }
            set
            {
                if (isCobranca == value) return;
                isCobranca = value;
                OnPropertyChanged("IsCobranca");
            }
        }
        public bool IsFaturamento
        {
            get { return isFaturamento; }
            set
            {
                if (isFaturamento == value) return;
                isFaturamento = value;
                OnPropertyChanged("IsFaturamento");
            }
        }
        public bool IsSede
        {
            get { return isSede; }
            set
            {
                if (isSede == value) return;
                isSede = value;
                OnPropertyChanged("IsSede");
            }
        }
        public string InscricaoEstadual
        {
            get { return inscricaoEstadual; }
            set
            {
                // The state registration follows the same ordinal rule, so surrounding spaces or
                // different punctuation count as a new value.
                if (string.Equals(inscricaoEstadual, value, StringComparison.Ordinal)) return;
                inscricaoEstadual = value;
                OnPropertyChanged("InscricaoEstadual");
            }
        }
        public string Roteiro
        {
            get { return roteiro; }
            set
            {
                if (string.Equals(roteiro, value, StringComparison.Ordinal)) return;
                roteiro = value;
                OnPropertyChanged("Roteiro");
            }
        }
    }
}
