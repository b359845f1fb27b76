/*
 * Builds ten shared PropertyChangedEventArgs instances once, when the class is initialized, so
 * each notification can reuse an object instead of allocating one. Sharing is sound because
 * PropertyName has no setter, so no receiver can alter what another caller sends.
 */
using System.ComponentModel;

namespace Domain.Nuntec
{
    /// <summary>Argumentos de PropertyChanged, um por propriedade, para <c>OnPropertyChanged(PropertyChangedEventArgs)</c>.</summary>
    public static class jr
    {
        public static readonly PropertyChangedEventArgs CentroDeCustosConsumo = new PropertyChangedEventArgs("CentroDeCustosConsumo");
        public static readonly PropertyChangedEventArgs ContaContabilConsumo = new PropertyChangedEventArgs("ContaContabilConsumo");
        public static readonly PropertyChangedEventArgs DataEHoraDoUltimoAbastecimento = new PropertyChangedEventArgs("DataEHoraDoUltimoAbastecimento");
        public static readonly PropertyChangedEventArgs EnderecoDoServidor = new PropertyChangedEventArgs("EnderecoDoServidor");
        /// <summary>
        /// IdCentroDeCustosConsumo and CentroDeCustosConsumo above are separate instances;
        /// reference equality with one never holds for the other.
        /// </summary>
        public static readonly PropertyChangedEventArgs IdCentroDeCustosConsumo = new PropertyChangedEventArgs("IdCentroDeCustosConsumo");
        public static readonly PropertyChangedEventArgs IdContaContabilConsumo = new PropertyChangedEventArgs("IdContaContabilConsumo");
        public static readonly PropertyChangedEventArgs IsIntegracaoAtiva = new PropertyChangedEventArgs("IsIntegracaoAtiva");
        public static readonly PropertyChangedEventArgs NomeDoUsuario = new PropertyChangedEventArgs("NomeDoUsuario");
        public static readonly PropertyChangedEventArgs Repositorio = new PropertyChangedEventArgs("Repositorio");
        /// <summary>
        /// Like every entry here, Senha's args carry only the name; the property's value never
        /// travels in the event, and receivers read it from the sender.
        /// </summary>
        public static readonly PropertyChangedEventArgs Senha = new PropertyChangedEventArgs("Senha");
    }
}
