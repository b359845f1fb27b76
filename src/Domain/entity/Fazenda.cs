/*
 * Farm entity whose Caption returns Nome and whose Nome setter notifies only on real changes.
 */
namespace Domain.entity
{
    public class Fazenda : BasicEntity
    {
        private string nome;

        public string Nome
        {
            get { return nome; }
            set
            {
                // string.Equals compares ordinally and handles nulls. For example, setting "A"
                // twice raises the notification once.
                if (string.Equals(nome, value))
                    return;
                nome = value;
                OnPropertyChanged();
            }
        }

        public override string Caption => Nome;
    }
}
