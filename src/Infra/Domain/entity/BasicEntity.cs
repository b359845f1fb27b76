/*
 * Empty abstract subclass that places the Domain layer's BasicEntity under Infra.Domain.entity.
 */
namespace Infra.Domain.entity
{
    /// <summary>
    /// global:: is needed because inside Infra.Domain the bare name Domain would resolve to
    /// Infra.Domain.
    /// </summary>
    public abstract class BasicEntity : global::Domain.entity.BasicEntity
    {
    }
}
