/*
 * Breed with only a Nome property, whose setter skips unchanged values and otherwise calls Foi
 * with Propriedades.Nome.
 */
using Infra;

namespace Domain.Pecuaria
{
    public class RacaAnimalBO : BasicBO
    {
        private string nome;
        public string Nome
        {
            get
            {
                return nome;
            }
            set
            {
                if (nome == value)
                    return;
                nome = value;
                this.Foi(Propriedades.Nome);
            }
        }

    }
}
