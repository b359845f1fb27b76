/*
 * Represents one animal: its identification codes, category, breed, lot and origin, plus access to
 * its stored movements. Every setter returns early on an unchanged value, so Foi runs only on a
 * real change. Setters whose values are copied into the movements DTO (Codigo, Categoria, IdRaca,
 * Procedencia) also call Foi for Movimentos. The breed is loaded from repositorio on first read
 * and cached until IdRaca changes. Movements are fetched again on every read, and deleting one or
 * reassigning a code both check the current state before changing anything.
 */
using DataTransfer.DTO;
using Infra;
using System;
using System.Linq;
using System.Text;

namespace Domain.Pecuaria
{
    public class AnimalBO : BasicBO
    {
        /// <summary>
        /// idRaca backs IdRaca. raca caches the breed loaded by Raca and is cleared whenever idRaca
        /// changes.
        /// </summary>
        private int idRaca;
        private RacaAnimalBO raca;

        private string codigo;
        public string Codigo
        {
            get
            {
                return codigo;
            }
            set
            {
                if (codigo == value)
                    return;
                codigo = value;
                // Movimentos is also flagged because the DTO built by Movimentos carries this
                // value as CodigoDoAnimal.
                this.Foi(Propriedades.Movimentos);
                this.Foi(Propriedades.Codigo);
            }
        }

        private string codigo2;
        public string Codigo2
        {
            get
            {
                return codigo2;
            }
            set
            {
                if (codigo2 == value)
                    return;
                codigo2 = value;
                this.Foi(Propriedades.Codigo2);
            }
        }

        private string codigo3;
        public string Codigo3
        {
            get
            {
                return codigo3;
            }
            set
            {
                if (codigo3 == value)
                    return;
                codigo3 = value;
                this.Foi(Propriedades.Codigo3);
            }
        }

        private string categoria;
        public string Categoria
        {
            get
            {
                return categoria;
            }
            set
            {
                if (categoria == value)
                    return;
                categoria = value;
                // Categoria is copied into the movements DTO as CategoriaDoAnimal, so Movimentos
                // is flagged as well.
                this.Foi(Propriedades.Movimentos);
                this.Foi(Propriedades.Categoria);
            }
        }

        public int IdRaca
        {
            get
            {
                return idRaca;
            }
            set
            {
                if (idRaca == value)
                    return;

                idRaca = value;

                // A new id changes both the breed object and the breed name shown in the movements
                // DTO, so Raca and Movimentos are flagged along with IdRaca.
                this.Foi(Propriedades.Raca);
                this.Foi(Propriedades.Movimentos);
                this.Foi(Propriedades.IdRaca);

                // Dropping the cached breed makes the next Raca read load the breed for the new id
                // instead of returning the old one.
                raca = null;
            }
        }

        private string lote;
        public string Lote
        {
            get
            {
                return lote;
            }
            set
            {
                if (lote == value)
                    return;
                lote = value;
                this.Foi(Propriedades.Lote);
            }
        }

        private string procedencia;
        public string Procedencia
        {
            get
            {
                return procedencia;
            }
            set
            {
                if (procedencia == value)
                    return;
                procedencia = value;
                // Procedencia appears in the movements DTO as ProcedenciaDoAnimal.
                this.Foi(Propriedades.Movimentos);
                this.Foi(Propriedades.Procedencia);
            }
        }

        private string codigoAntigo;
        public string CodigoAntigo
        {
            get
            {
                return codigoAntigo;
            }
            set
            {
                if (codigoAntigo == value)
                    return;
                codigoAntigo = value;
                this.Foi(Propriedades.CodigoAntigo);
            }
        }

        public RacaAnimalBO Raca
        {
            get
            {
                if (raca != null)
                    return raca;

                // Only reached when nothing is cached; a null result throws instead of being
                // cached.
                raca = repositorio.RacasAnimais.Consulta(this.IdRaca);
                if (raca == null)
                    throw new Exception($"Raça {IdRaca} não encontrada!");
                // The loaded breed gets this object's repository so it can reach stored data
                // itself.
                raca.Repositorio = repositorio;
                return raca;
            }
        }

        /// <summary>
        /// Nothing is cached here: each read queries repositorio for this Id and builds a new DTO.
        /// Reading Raca.Nome can throw when the breed is missing. The GTA company name and number
        /// come from the first item in the list and stay null when there are no movements.
        /// </summary>
        public MovimentosDeAnimalDTO Movimentos
        {
            get
            {
                var movimentos = repositorio.MovimentosDeAnimais.Lista(Id);
                var primeiroItem = movimentos.Any() ? movimentos.First() : null;
                return new MovimentosDeAnimalDTO
                {
                    Itens = movimentos,
                    CategoriaDoAnimal = Categoria,
                    CodigoDoAnimal = Codigo,
                    IdAnimal = Id,
                    NomeDaEmpresaGTA = primeiroItem?.NomeDaEmpresaGTA,
                    NumeroDaGTA = primeiroItem?.NumeroDaGTA,
                    ProcedenciaDoAnimal = Procedencia,
                    RacaDoAnimal = Raca.Nome
                };
            }
        }

        /// <summary>
        /// Values go through the setters, so only fields that really differ call Foi. Id is not
        /// copied, and TimeStamp is set last.
        /// </summary>
        public void Atualiza(AnimalDTO animalDTO)
        {
            Categoria = animalDTO.Categoria;
            Codigo = animalDTO.Codigo;
            Codigo2 = animalDTO.Codigo2;
            Codigo3 = animalDTO.Codigo3;
            CodigoAntigo = animalDTO.CodigoAntigo;
            IdRaca = animalDTO.IdRaca;
            Lote = animalDTO.Lote;
            Procedencia = animalDTO.Procedencia;
            TimeStamp = animalDTO.TimeStamp;
        }

        /// <summary>
        /// All missing fields are collected first, one message per line, then a single exception is
        /// thrown. For example, an empty Codigo with IdRaca 0 yields two lines.
        /// </summary>
        public void Valida()
        {
            StringBuilder erro = new StringBuilder();

            if(string.IsNullOrEmpty(Codigo))
            {
                erro.AppendLine("Identificação não informada!");
            }

            if (string.IsNullOrEmpty(Categoria))
            {
                erro.AppendLine("Categoria não informada!");
            }

            if(IdRaca == 0)
            {
                erro.AppendLine("Raça não informada!");
            }

            if(erro.Length > 0)
            {
                throw new Exception(erro.ToString());
            }
        }

        public void ExcluiMovimento(int idMovimento)
        {
            // Movimentos is rebuilt from the repository here, so the check below sees the current
            // stored movements.
            var movimentos = Movimentos;
            var movimento = movimentos.Itens.FirstOrDefault(m => m.IdMovimento == idMovimento);
            if (movimento == null)
                throw new Exception($"O animal {Id} não consta no movimento {idMovimento} ou o movimento {idMovimento} não existe!");

            // An entry cannot be removed while an exit exists that is dated on or after it and has
            // a higher id. For an entry with id 10 dated day 5, an exit with id 12 on day 5 blocks
            // the deletion, but an exit with id 8 on day 6 does not.
            if (movimento.IsEntrada && movimentos.Itens.Where(m => m.IsSaida && m.Data >= movimento.Data && m.IdMovimento > idMovimento).Any())
                throw new Exception("Operação não permitida devido à existência de movimentos de saída subsequentes!");

            repositorio.MovimentosDeAnimais.Exclui(idMovimento, Id);
            // This removes the item only from the local DTO just built; the next Movimentos read
            // queries the repository again.
            movimentos.Itens.Remove(movimento);
        }

        //Reatribuição é quando a propriedade pega a identificação de um animal já extinto para ser aplicado em um novo animal
        public bool ReatribuiCodigoSeNecessario(string codigoAntigo, string novoCodigo)
        {
            // With no old code given, there is nothing to reassign.
            if (string.IsNullOrEmpty(codigoAntigo))
                return false;

            if (codigoAntigo == CodigoAntigo && novoCodigo == Codigo) // Reatribuiu o mesmo código
                return false;

            // The same old code paired with a different new code is refused, so a given old code
            // leads to only one reassignment.
            if (codigoAntigo == CodigoAntigo && novoCodigo != Codigo)
                throw new Exception("Animal " + Codigo + " já sofreu uma reatribuição de código!");

            // Guarda o código antigo para que sempre seja possível encontrar o animal e faz a reatribuição
            CodigoAntigo = Codigo;
            // CodigoAntigo must take the current Codigo before it is overwritten. For example,
            // with Codigo "A1" and CodigoAntigo null, calling with ("X", "B2") leaves CodigoAntigo
            // "A1" and Codigo "B2" and returns true.
            Codigo = novoCodigo;
            return true;
        }

        /// <summary>
        /// This is an overload taking AnimalDTO and does not override object.Equals. It compares Id
        /// and the editable fields but not TimeStamp.
        /// </summary>
        public bool Equals(AnimalDTO animalDTO)
        {
            if (animalDTO == null)
                return false;

            return 
                Categoria == animalDTO.Categoria &&
                Codigo == animalDTO.Codigo &&
                Codigo2 == animalDTO.Codigo2 &&
                Codigo3 == animalDTO.Codigo3 &&
                CodigoAntigo == animalDTO.CodigoAntigo &&
                Id == animalDTO.Id &&
                IdRaca == animalDTO.IdRaca &&
                Lote == animalDTO.Lote &&
                Procedencia == animalDTO.Procedencia;
        }
    }
}
