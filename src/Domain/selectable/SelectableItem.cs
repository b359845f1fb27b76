namespace Domain.selectable
{
    /// <summary>Item de uma lista de seleção: o texto exibido, o id do objeto e o próprio objeto.</summary>
    public class SelectableItem
    {
        public int Id { get; set; }
        public string Caption { get; set; }
        public object Objeto { get; set; }
        public bool Selected { get; set; }

        public override string ToString()
        {
            return Caption;
        }
    }
}
