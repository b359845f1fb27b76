using System.ComponentModel;

namespace Infra.Type
{
    /// <summary>BindingList que também aceita inicializador de coleção.</summary>
    public class ExtendedBindingList<T> : BindingList<T>
    {
    }
}
