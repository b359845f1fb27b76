using Constants.VO;

namespace Domain.entity
{
    /// <summary>Nomes das propriedades (ver <see cref="JsonResumoVO"/>).</summary>
    public class jr : JsonResumoVO
    {
    }
}
