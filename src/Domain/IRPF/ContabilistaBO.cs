/*
 * Holds an accountant's registration and contact details as a change-notifying object, with a
 * lazily loaded municipality. Every setter checks the new value against the stored one first. It
 * raises a notification only on a real change, so callers and bindings see no events for repeated
 * assignments. The municipality is read from the repository on first access and cached. Changing
 * IdMunicipio drops that cache, so the next read fetches the matching record. Atualiza copies a
 * DTO through these same setters, so only the fields that actually differ raise notifications.
 */
namespace Domain.IRPF
{
    using System;
    using DataTransfer.DTO;

    public class ContabilistaBO : BasicBO
    {
        private string nome;

        /// <summary>
        /// Setter pattern shared by every string property here: the ordinal comparison is
        /// case-sensitive, so "Ana" to "ANA" counts as a change and raises the event. A null to
        /// null assignment is equal and raises nothing.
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
                // The notification name comes from JsonResources, so listeners must compare
                // against those keys rather than the property name itself.
                OnPropertyChanged(JsonResources.Nome);
            }
        }

        private string cpf;

        public string Cpf
        {
            get
            {
                return cpf;
            }

            set
            {
                if (string.Equals(cpf, value, StringComparison.Ordinal))
                {
                    return;
                }

                cpf = value;
                OnPropertyChanged(JsonResources.Cpf);
            }
        }

        private string crc;

        public string Crc
        {
            get
            {
                return crc;
            }

            set
            {
                if (string.Equals(crc, value, StringComparison.Ordinal))
                {
                    return;
                }

                crc = value;
                OnPropertyChanged(JsonResources.Crc);
            }
        }

        private string cnpj;

        public string Cnpj
        {
            get
            {
                return cnpj;
            }

            set
            {
                if (string.Equals(cnpj, value, StringComparison.Ordinal))
                {
                    return;
                }

                cnpj = value;
                OnPropertyChanged(JsonResources.Cnpj);
            }
        }

        private string cep;

        public string Cep
        {
            get
            {
                return cep;
            }

            set
            {
                if (string.Equals(cep, value, StringComparison.Ordinal))
                {
                    return;
                }

                cep = value;
                OnPropertyChanged(JsonResources.Cep);
            }
        }

        private string logradouro;

        public string Logradouro
        {
            get
            {
                return logradouro;
            }

            set
            {
                if (string.Equals(logradouro, value, StringComparison.Ordinal))
                {
                    return;
                }

                logradouro = value;
                OnPropertyChanged(JsonResources.Logradouro);
            }
        }

        private string numeroDoImovel;

        public string NumeroDoImovel
        {
            get
            {
                return numeroDoImovel;
            }

            set
            {
                if (string.Equals(numeroDoImovel, value, StringComparison.Ordinal))
                {
                    return;
                }

                numeroDoImovel = value;
                OnPropertyChanged(JsonResources.NumeroDoImovel);
            }
        }

        private string complementoDoEndereco;

        public string ComplementoDoEndereco
        {
            get
            {
                return complementoDoEndereco;
            }

            set
            {
                if (string.Equals(complementoDoEndereco, value, StringComparison.Ordinal))
                {
                    return;
                }

                complementoDoEndereco = value;
                OnPropertyChanged(JsonResources.ComplementoDoEndereco);
            }
        }

        private string bairro;

        public string Bairro
        {
            get
            {
                return bairro;
            }

            set
            {
                if (string.Equals(bairro, value, StringComparison.Ordinal))
                {
                    return;
                }

                bairro = value;
                OnPropertyChanged(JsonResources.Bairro);
            }
        }

        private string telefone;

        public string Telefone
        {
            get
            {
                return telefone;
            }

            set
            {
                if (string.Equals(telefone, value, StringComparison.Ordinal))
                {
                    return;
                }

                telefone = value;
                OnPropertyChanged(JsonResources.Telefone);
            }
        }

        private string fax;

        public string Fax
        {
            get
            {
                return fax;
            }

            set
            {
                if (string.Equals(fax, value, StringComparison.Ordinal))
                {
                    return;
                }

                fax = value;
                OnPropertyChanged(JsonResources.Fax);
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
                if (string.Equals(email, value, StringComparison.Ordinal))
                {
                    return;
                }

                email = value;
                OnPropertyChanged(JsonResources.Email);
            }
        }

        private int idMunicipio;

        /// <summary>
        /// Foreign key of the municipality. The Municipio getter uses it to load and cache the
        /// related record.
        /// </summary>
        public int IdMunicipio
        {
            get
            {
                return idMunicipio;
            }

            set
            {
                if (idMunicipio == value)
                {
                    return;
                }

                idMunicipio = value;
                // Clearing the cache makes the next Municipio read query the repository with the
                // new id instead of returning the old municipality.
                municipio = null;
                // Municipio is announced before IdMunicipio, because the derived value changes
                // whenever the id does.
                OnPropertyChanged(JsonResources.Municipio);
                OnPropertyChanged(JsonResources.IdMunicipio);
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

        /// <summary>
        /// Cache for the Municipio getter. Null means not loaded yet, or invalidated by a change of
        /// IdMunicipio.
        /// </summary>
        private Financeiro.MunicipioBO municipio;

        public Financeiro.MunicipioBO Municipio
        {
            get
            {
                if (municipio != null)
                {
                    return municipio;
                }

                // Looks the record up by the current id. If IdMunicipio was never assigned, it
                // still holds the int default of 0 and that value is queried.
                municipio = repositorio.Municipios.ConsultaMunicipio(idMunicipio);
                if (municipio == null)
                {
                    // A failed lookup leaves the cache null, so every later read queries again and
                    // throws again until the id is changed to one that exists.
                    throw new Exception(string.Format("Município {0} não encontrado!", idMunicipio));
                }

                // Keeps any repository the loaded object already has, and only fills in this
                // object's repository when it has none.
                municipio.Repositorio = municipio.Repositorio ?? repositorio;
                return municipio;
            }
        }

        /// <summary>
        /// Overwrites every field from the DTO through the property setters. Only values that
        /// differ raise notifications, and a changed IdMunicipio also drops the cached
        /// municipality. A null DTO throws a NullReferenceException on the first line, before
        /// anything is changed.
        /// </summary>
        public void Atualiza(ContabilistaDTO contabilistaDTO)
        {
            Ativo = contabilistaDTO.Ativo;
            Bairro = contabilistaDTO.Bairro;
            Cep = contabilistaDTO.Cep;
            Cnpj = contabilistaDTO.Cnpj;
            ComplementoDoEndereco = contabilistaDTO.ComplementoDoEndereco;
            Cpf = contabilistaDTO.Cpf;
            Crc = contabilistaDTO.Crc;
            Email = contabilistaDTO.Email;
            Fax = contabilistaDTO.Fax;
            IdMunicipio = contabilistaDTO.IdMunicipio;
            Logradouro = contabilistaDTO.Logradouro;
            Nome = contabilistaDTO.Nome;
            NumeroDoImovel = contabilistaDTO.NumeroDoImovel;
            Telefone = contabilistaDTO.Telefone;
            // TimeStamp is assigned last, through the member inherited from BasicBO rather than a
            // setter declared here.
            TimeStamp = contabilistaDTO.TimeStamp;
        }
    }
}
