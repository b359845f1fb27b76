/*
 * Mutable Id and Nome pair with public setters and a default constructor.
 */
namespace Constants.VO
{
    public class TipoDeMilhoVO
    {
        public int Id { get; set; }
        public string Nome { get; set; }
    }
}
